/*
 * Each test starts its own MainForm through T.Start and quits it in finally, so no unsaved-changes
 * question can block the run. Contour streams built by T.ContourFile are imported with the import
 * dialog answered by T.Layer. Saved and loaded workpieces are compared through the text of
 * T.Describe. The number fields are driven as if the user typed into them. Any temporary file a
 * test creates is deleted in its finally block.
 */
using System.Globalization;
using Easy3DDesigner;
using GalnoNix;
using Geometry;

// Files, import, thickness and precision.
public class WorkpieceFileTests
{
    /// <summary>
    /// Dialog type names that T.Import returns when only the import dialog opens. A longer list
    /// would mean that a question box also appeared.
    /// </summary>
    static readonly string[] ImportDlg = { "ImportProfileDlg" };   // the dialogs seen

    [Fact]
    public void ImportProfile_ReadsContoursAndSystemMatchPointsIntoThePickedLayer()
    {
        MainForm F = T.Start();
        try
        {
            // The top layer is empty, so importing into it asks nothing beyond the layer choice.
            Assert.Equal(ImportDlg, T.Import(F, T.ContourFile(1), T.Layer(1)));
            Assert.True(F.m_bModified);
            Assert.True(F.m_Wpc.m_BotProfile.IsEmpty());
            Assert.Equal(ImportDlg, T.Import(F, T.ContourFile(0.8), T.Layer(2)));
            // The outline starts its segments at x 0, 0, 100 and 100. Scaled by 0.8, the largest
            // of these is 80, compared to six decimals.
            Assert.Equal(80, F.m_Wpc.m_BotProfile.Outline.m_Segs.Max(g => g.StartPt.dX), 6);
            foreach (CCustom2DProfile P in new[] { F.m_Wpc.m_TopProfile, F.m_Wpc.m_BotProfile })
            {
                CCustom2DContour[] C = { P.Outline, P.Holes(0), P.Holes(1) };
                Assert.Equal(2, P.m_Holes.Count);
                // Outline: three lines plus a half circle gives 4. Square hole: four lines gives
                // 4. Circle hole: two half circles gives 2.
                Assert.Equal(new[] { 4, 4, 2 }, C.Select(c => c.m_Segs.Count));
                // Import places one system match point per segment.
                Assert.Equal(C.Select(c => c.m_Segs.Count), C.Select(c => c.m_MatchPts.Count));
                // Index i - 1 maps the outline to contour -1 and the holes to 0 and 1.
                for (int i = 0; i < 3; i++)
                    Assert.All(C[i].m_MatchPts, M => Assert.True(M.m_bSystem && M.m_iContourInd == i - 1 && M.m_iProfID == P.m_iID));
                // A hole made only of arcs still gets a line approximation.
                Assert.NotEmpty(P.Holes(1).m_Approx);
            }
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void ImportProfile_ClockwiseOutline_IsTurnedCounterclockwise_LinesStillFollowItsArc()
    {
        MainForm F = T.Start();
        try
        {
            // up the left side, over the top on a half circle about (50,50), down the right side, back
            C2DContour Cw = new C2DContour(new List<C2DPoint> { new C2DPoint(0, 0), new C2DPoint(0, 50) });
            Cw.m_Segs.Add(new C2DCircArcSegment(0, 50, 100, 0, 50, 0, false));
            Cw.m_Segs.AddRange(new C2DContour(new List<C2DPoint> { new C2DPoint(100, 50), new C2DPoint(100, 0), new C2DPoint(0, 0) }).m_Segs);
            MemoryStream S = new MemoryStream();
            new C2DProfile { m_Outline = Cw }.SaveV1_00(new BinaryWriter(S, System.Text.Encoding.ASCII));
            T.Import(F, S.ToArray(), T.Layer(1));

            CCustom2DContour C = F.m_Wpc.m_TopProfile.Outline;
            Assert.Equal(ELoopOrientation.CCWise, C.Orientation);
            // Line lengths are 50 + 50 + 100 = 200, plus a half circle of radius 50 (about
            // 157.08). The approximation may be up to 0.5 shorter than the true length, but never
            // longer.
            Assert.InRange(C.m_Approx.Sum(g => g.Length), 200 + Math.PI * 50 - 0.5, 200 + Math.PI * 50);   // the lines follow the arc
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void ImportProfile_OverLayerWithData_NoKeepsTheOldProfile_YesReplacesIt()
    {
        MainForm F = T.Start();
        try
        {
            T.Import(F, T.ContourFile(1), T.Layer(1));
            C2DContour Old = F.m_Wpc.m_TopProfile.m_Outline;
            // The No answer to the layer-holds-data question leaves the very same outline object
            // in place. Its largest x stays 100.
            Assert.Equal(new[] { "ImportProfileDlg", "MsgWin" }, T.Import(F, T.ContourFile(0.5), T.Layer(1), T.Click("NoBtn")));
            Assert.Same(Old, F.m_Wpc.m_TopProfile.m_Outline);
            Assert.Equal(100, F.m_Wpc.m_TopProfile.Outline.m_Segs.Max(g => g.StartPt.dX), 6);
            // the layer holds data: Yes; unsaved changes are discarded: Yes
            Assert.Equal(new[] { "ImportProfileDlg", "MsgWin", "MsgWin" },
                T.Import(F, T.ContourFile(0.5), T.Layer(1), T.Click("YesBtn"), T.Click("YesBtn")));
            // After both Yes answers, the 0.5 copy replaces the profile, so the largest x is 100 ×
            // 0.5 = 50.
            Assert.Equal(50, F.m_Wpc.m_TopProfile.Outline.m_Segs.Max(g => g.StartPt.dX), 6);
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void ImportProfile_CutOffStream_ShowsErrorAndLeavesLayerEmpty()
    {
        MainForm F = T.Start();
        try
        {
            byte[] Data = T.ContourFile(1);
            Array.Resize(ref Data, 72 * 6 + 30);   // in hole 1
            // The error box is closed with its OK button.
            Assert.Equal(new[] { "ImportProfileDlg", "MsgWin" }, T.Import(F, Data, T.Layer(1), T.Click("OKBtn")));
            // Nothing read before the cut remains in the layer: no outline and no holes.
            Assert.True(F.m_Wpc.m_TopProfile.IsEmpty());
            Assert.Empty(F.m_Wpc.m_TopProfile.m_Holes);
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void SaveThenLoad_LinkedDesign_ComesBackTheSame()
    {
        string sFile = Path.GetTempFileName();
        MainForm F = T.Start(), G = null;
        try
        {
            T.Design(F);
            CEasy3DWpc W = F.m_Wpc;
            // Every value set here is one that T.Describe prints, and each differs from its
            // default. Equal descriptions after the round trip therefore show that each value was
            // written and read back.
            W.m_dThick = 12.5;
            W.SetPrecision(0.02);
            W.m_TopHnd.m_dScale = 0.3;
            W.m_BotHnd.m_ptViewCenter.Assign(7, -3);
            W.m_PerspHnd.m_ptCameraRot.Assign(10, 20, 30);
            W.m_PerspHnd.m_dFOV = 35;
            F.Rebuild();
            Assert.Equal(EWRRResult.OK, W.Save(sFile));

            G = T.Start();   // as OpenWpc: Load, then Rebuild
            Assert.Equal(EWRRResult.OK, G.m_Wpc.Load(sFile));
            G.Rebuild();
            // G is a separate form and workpiece, so nothing can carry over except through the
            // file.
            Assert.Equal(T.Describe(W), T.Describe(G.m_Wpc));
        }
        finally
        {
            T.Quit(F);
            T.Quit(G);
            File.Delete(sFile);
        }
    }

    [Fact]
    public void SaveThenLoad_BottomLayerStillEmpty_TopProfileComesBack()
    {
        string sFile = Path.GetTempFileName();
        MainForm F = T.Start(), G = null;
        try
        {
            // Only the top layer is imported, so the file holds an empty bottom profile that must
            // also load.
            T.Import(F, T.ContourFile(1), T.Layer(1));
            Assert.Equal(EWRRResult.OK, F.m_Wpc.Save(sFile));

            G = T.Start();
            Assert.Equal(EWRRResult.OK, G.m_Wpc.Load(sFile));
            G.Rebuild();
            Assert.Equal(T.Describe(F.m_Wpc), T.Describe(G.m_Wpc));
        }
        finally
        {
            T.Quit(F);
            T.Quit(G);
            File.Delete(sFile);
        }
    }

    [Fact]
    public void Load_RejectsBadHeaderAndCutOffFile_WorkpieceStaysUsable()
    {
        string sGood = Path.GetTempFileName(), sBad = Path.GetTempFileName();
        MainForm F = T.Start();
        try
        {
            T.Design(F);
            Assert.Equal(EWRRResult.OK, F.m_Wpc.Save(sGood));
            string sDesign = T.Describe(F.m_Wpc);
            byte[] B = File.ReadAllBytes(sGood);

            // Only the first two bytes are changed, yet the header check alone must reject the
            // file.
            File.WriteAllBytes(sBad, new byte[] { (byte)'X', (byte)'3' }.Concat(B.Skip(2)).ToArray());
            Assert.Equal(EWRRResult.InvalidFileFormat, F.m_Wpc.Load(sBad));
            // A file cut in half may fail with any code except OK.
            File.WriteAllBytes(sBad, B.Take(B.Length / 2).ToArray());
            Assert.NotEqual(EWRRResult.OK, F.m_Wpc.Load(sBad));
            // the outline's link record names bottom contour 7, which the file does not hold
            byte[] Outline = new[] { -1, -1, 2 }.SelectMany(BitConverter.GetBytes).ToArray();
            // Finds the first 12-byte run that holds the ints -1, -1, 2 as BitConverter writes
            // them.
            int iAt = Enumerable.Range(0, B.Length - 12).First(i => B.Skip(i).Take(12).SequenceEqual(Outline));
            // Overwrites the second of those three ints, at bytes iAt+4 to iAt+7, with 7.
            File.WriteAllBytes(sBad, B.Take(iAt + 4).Concat(BitConverter.GetBytes(7)).Concat(B.Skip(iAt + 8)).ToArray());
            Assert.Equal(EWRRResult.InvalidFileFormat, F.m_Wpc.Load(sBad));

            F.m_Wpc.Clear();   // what OpenWpc does after a failed load
            F.Rebuild();
            Assert.True(F.m_Wpc.m_TopProfile.IsEmpty() && F.m_Wpc.m_BotProfile.IsEmpty());
            // After three failed loads, the same workpiece object must still load the good file
            // into an identical design.
            Assert.Equal(EWRRResult.OK, F.m_Wpc.Load(sGood));
            F.Rebuild();
            Assert.Equal(sDesign, T.Describe(F.m_Wpc));
        }
        finally
        {
            T.Quit(F);
            File.Delete(sGood);
            File.Delete(sBad);
        }
    }

    /// <summary>The user types into a number field and presses Enter.</summary>
    static void Type(MainForm F, string sBox, string sText)
    {
        TextBox Box = (TextBox)T.Get(F, sBox);
        Box.Text = sText;
        // OnKeyDown is protected, so it is invoked by reflection with Enter, reaching the box's
        // own key handling.
        T.Call(Box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
    }

    [Fact]
    public void ThicknessField_NumberSetsThickness_TextThatIsNoNumberKeepsIt()
    {
        MainForm F = T.Start();
        try
        {
            // The number is written in the current culture, with that culture's decimal separator,
            // as a user would type it.
            Type(F, "m_ThickBox", 12.5.ToString(CultureInfo.CurrentCulture));
            Assert.Equal(12.5, F.m_Wpc.m_dThick);
            Assert.True(F.m_bModified);
            // Resetting the flag lets the next step show whether unparsable text marks the design
            // modified.
            F.m_bModified = false;
            Type(F, "m_ThickBox", "abc");
            Assert.Equal(12.5, F.m_Wpc.m_dThick);
            Assert.False(F.m_bModified);
            // The box shows the kept thickness again, not the rejected text.
            Assert.Equal(12.5.ToString(CultureInfo.CurrentCulture), ((TextBox)T.Get(F, "m_ThickBox")).Text);
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void PrecisionField_NumberSetsPrecision_ArcsAreCutFiner_AlsoInAProfileImportedLater()
    {
        MainForm F = T.Start();
        try
        {
            T.Import(F, T.ContourFile(1), T.Layer(1));
            CCustom2DContour Top = F.m_Wpc.m_TopProfile.Outline;
            // Segment count at the default precision, used as the baseline.
            int iCoarse = Top.m_Approx.Count;
            Type(F, "m_PrecBox", 0.01.ToString(CultureInfo.CurrentCulture));
            Assert.Equal(0.01, F.m_Wpc.m_dMaxDelta);
            Assert.Equal(0.01, Top.m_dMaxDelta);
            // A smaller maximum deviation cuts the arcs into more lines.
            Assert.True(Top.m_Approx.Count > iCoarse);
            // The same contour file imported later must take the new precision, so it matches the
            // top outline segment for segment.
            T.Import(F, T.ContourFile(1), T.Layer(2));
            Assert.Equal(0.01, F.m_Wpc.m_BotProfile.Outline.m_dMaxDelta);
            Assert.Equal(Top.m_Approx.Count, F.m_Wpc.m_BotProfile.Outline.m_Approx.Count);
        }
        finally { T.Quit(F); }
    }
}
