/*
 * Tests burn hints, burn order and G-code on a square design. Each square profile is built in
 * memory, saved to a byte stream and imported into the top and bottom layers, and its match points
 * are linked. Hints are added or deleted through the same selection lists the view's mouse
 * handlers use. After each hint change the burn order is invalidated and then the G-code is made
 * again, so Order and GLines read sections that include the change. Every test starts its own main
 * window and quits it in a finally block.
 */
using System.Text;
using Easy3DDesigner;
using GalnoNix;
using Geometry;

// Burn hints, burn order and G-code.
public class BurnHintTests
{
    /// <summary>A contour stream of one square outline a..b, drawn counterclockwise from (a,a).</summary>
    static byte[] SquareFile(double a, double b)
    {
        // The closing point repeats the first, so the outline has four sides: for a = 0, b = 50 it
        // runs (0,0), (50,0), (50,50), (0,50) and back.
        C2DProfile P = new C2DProfile { m_Outline = new C2DContour(new List<C2DPoint>
            { new C2DPoint(a, a), new C2DPoint(b, a), new C2DPoint(b, b), new C2DPoint(a, b), new C2DPoint(a, a) }) };
        MemoryStream S = new MemoryStream();
        P.SaveV1_00(new BinaryWriter(S, Encoding.ASCII));
        return S.ToArray();
    }

    /// <summary>Square 0..50 on top, 5..45 at the bottom, linked corner to corner at the points given.</summary>
    static CEasy3DWpc Square(MainForm F, params int[] Pts)
    {
        // The larger square goes to the top layer and the smaller to the bottom, so each bottom
        // corner sits 5 inward of its top corner, e.g. top (50,0) against bottom (45,5).
        T.Import(F, SquareFile(0, 50), T.Layer(1));
        T.Import(F, SquareFile(5, 45), T.Layer(2));
        CEasy3DWpc W = F.m_Wpc;
        foreach (int i in Pts)
            Assert.True(W.AddNewLink(W.m_TopProfile.Outline.m_MatchPts[i], W.m_BotProfile.Outline.m_MatchPts[i]));
        // Rebuild runs once after all links are in, so the burn order and G-code read next reflect
        // the whole set.
        F.Rebuild();
        return W;
    }

    /// <summary>
    /// Single throws when no link, or more than one, starts at that top point, so this also checks
    /// there is exactly one.
    /// </summary>
    static CMPtLink Link(CEasy3DWpc W, int iPt) => W.m_TopProfile.Outline.m_MPtLinks.Single(L => L.m_TopPt.m_iPtInd == iPt);

    /// <summary>As COrthoProfileHandler.OnMouseDown_AddBurnHint: candidates listed, the first one taken.</summary>
    static void AddHint(MainForm F, EWorkMode eMode, int iPt)
    {
        CEasy3DWpc W = F.m_Wpc;
        CSelector Sel = F.EC.Selector;
        CMatchPoint MPt = W.m_TopProfile.Outline.m_MatchPts[iPt];
        Sel.Clear();
        // Loops get their own candidate list; start and end hints share one, told apart by the
        // last argument.
        if (eMode == EWorkMode.AddRunHint)
            W.GenRunHintSelectionList(MPt, Sel);
        else
            W.GenTerminationHintSelectionList(MPt, Sel, eMode == EWorkMode.AddStartHint);
        // Fails when the candidate list left nothing selected.
        Assert.NotNull(Sel.SelectedObj);
        if (eMode == EWorkMode.AddStartHint)
            W.AddStartHint(Sel.SelectedObj, F.EC);
        else if (eMode == EWorkMode.AddEndHint)
            W.AddEndHint(Sel.SelectedObj, F.EC);
        else
            W.AddRunHint(Sel.SelectedObj, F.EC);
        Sel.Clear();
        // The burn order is invalidated before GenGCode, so the G-code is made from sections that
        // include the new hint.
        W.m_BurnOrder.Invalidate();
        W.GenGCode();
    }

    /// <summary>As OnMouseDown_EditBurnHint in DeleteHint mode, the hint of the given type at the point.</summary>
    static void DeleteHint(MainForm F, int iPt, EBurnHintType eType)
    {
        CEasy3DWpc W = F.m_Wpc;
        CSelector Sel = F.EC.Selector;
        Sel.Clear();
        W.GenExistingHintSelectionList(W.m_TopProfile.Outline.m_MatchPts[iPt], Sel);
        // Single both picks the hint and asserts there is exactly one of that type at the point.
        W.DeleteBurnHint(Sel.m_SelList.Single(R => R.Hint.HintType == eType));
        Sel.Clear();
        W.m_BurnOrder.Invalidate();
        W.GenGCode();
    }

    /// <summary>The burn order as "start-end" top point numbers.</summary>
    static string[] Order(CEasy3DWpc W) => Enumerable.Range(0, W.m_BurnOrder.Count)
        .Select(i => $"{W.m_BurnOrder[i].m_StartLink.m_TopPt.m_iPtInd}-{W.m_BurnOrder[i].m_EndLink.m_TopPt.m_iPtInd}").ToArray();

    /// <summary>
    /// Lines are trimmed before the prefix test, so indentation and a trailing carriage return do
    /// not hide them.
    /// </summary>
    static string[] GLines(CEasy3DWpc W, string sCode) => W.m_GCodeHnd.m_sGCode.Split('\n').Select(s => s.Trim()).Where(s => s.StartsWith(sCode)).ToArray();

    /// <summary>The burn order window moves a row as a drag and drop does, then the program follows.</summary>
    static void MoveRow(MainForm F, int iSrc, int iDst)
    {
        BurnOrderForm B = new BurnOrderForm(F, F.EC, F.m_Wpc);
        B.Show();
        T.Call(B, "MoveRow", iSrc, iDst);
        F.m_Wpc.GenGCode();
        B.Close();
    }

    /// <summary>Start, end and loop on the square linked at 0, 1, 2: lead-in at 2, lead-out at 0, loop at 1.</summary>
    static CEasy3DWpc HintedSquare(MainForm F)
    {
        // The start at 2 and the end at 0 give the sections 0-2 and 2-0, and the loop sits on link
        // 1 at the corner (50,0).
        CEasy3DWpc W = Square(F, 0, 1, 2);
        AddHint(F, EWorkMode.AddStartHint, 2);
        AddHint(F, EWorkMode.AddEndHint, 0);
        AddHint(F, EWorkMode.AddRunHint, 1);
        return W;
    }

    [Fact]
    public void StartHint_ReplacesTheAutoSection_EndHintAtTheOtherLink_SplitsIt()
    {
        MainForm F = T.Start();
        try
        {
            // With links at 0 and 2 and no hints, the whole outline is one section from link 0
            // back to itself.
            CEasy3DWpc W = Square(F, 0, 2);
            Assert.Equal(new[] { "0-0" }, Order(W));
            AddHint(F, EWorkMode.AddStartHint, 2);
            Assert.IsType<CTraceInHint>(Link(W, 2).m_BHFwd);
            Assert.Equal(new[] { "2-2" }, Order(W));
            AddHint(F, EWorkMode.AddEndHint, 0);
            Assert.IsType<CTraceOutHint>(Link(W, 0).m_BHBack);
            // The end hint at 0 splits the loop into two sections, and the program then has two
            // G00 rapid moves.
            Assert.Equal(new[] { "0-2", "2-0" }, Order(W));
            Assert.Equal(2, GLines(W, "G00").Length);
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void RunHint_StoresALoopAtTheLink_TheLoopIsInTheGCodeAndTheRays()
    {
        MainForm F = T.Start();
        try
        {
            CEasy3DWpc W = Square(F, 0, 2);
            int iG01 = GLines(W, "G01").Length;
            MemoryStream Rays = new MemoryStream();
            Assert.Equal(EWRRResult.OK, W.SaveRays(new BinaryWriter(Rays)));
            long lRays = Rays.Length;

            AddHint(F, EWorkMode.AddRunHint, 2);
            CLoopHint Loop = Assert.IsType<CLoopHint>(Link(W, 2).m_BHFwd);
            Assert.Equal(Loop.TopApprox.Count, Loop.BotApprox.Count);
            Assert.True(Loop.TopApprox.Count > 2);
            // Both ends of the loop path must meet the linked corner of their layer: (50,50) on
            // top, (45,45) at the bottom.
            foreach (var (Segs, dPos) in new[] { (Loop.TopApprox, 50.0), (Loop.BotApprox, 45.0) })
                foreach (C2DPoint P in new[] { Segs.First().StartPt, Segs.Last().EndPt })
                    Assert.True((P - new C2DPoint(dPos, dPos)).Norm < 1e-9);

            // Each top loop segment adds exactly one G01 line to the program.
            Assert.Equal(iG01 + Loop.TopApprox.Count, GLines(W, "G01").Length);
            // the run past the corner (50,50) along the incoming side, 10 long, on both layers
            Assert.Contains("G01 X50.000 Y60.000 U45.000 V55.000", GLines(W, "G01"));
            Rays.SetLength(0);
            Assert.Equal(EWRRResult.OK, W.SaveRays(new BinaryWriter(Rays)));
            // Ray records are 72 bytes each, so the length must divide evenly.
            Assert.Equal(0, Rays.Length % 72);
            Assert.True(Rays.Length > lRays);
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void RunHint_InASectionBurntAgainstTheContour_TheLoopSitsAtItsLink()
    {
        MainForm F = T.Start();
        try
        {
            CEasy3DWpc W = Square(F, 0, 1, 2);
            CSelector Sel = F.EC.Selector;
            Sel.Clear();
            W.GenTerminationHintSelectionList(W.m_TopProfile.Outline.m_MatchPts[0], Sel, true);
            // Unlike AddHint, which takes the first candidate, this picks the candidate that burns
            // opposite to the contour.
            W.AddStartHint(Sel.m_SelList.Single(R => R.m_eDir == ESectionOri.Opposite), F.EC);   // the second candidate
            Sel.Clear();
            W.m_BurnOrder.Invalidate();
            AddHint(F, EWorkMode.AddRunHint, 1);
            CBurnSection S = W.m_BurnOrder[0];
            Assert.Equal(ESectionOri.Opposite, S.Direction);
            List<C2DSegment> Top = new List<C2DSegment>(), Bot = new List<C2DSegment>();
            S.GetHintedApproximations(Top, Bot);
            Assert.True(Top.Count > 5);
            // Each segment must start where the previous one ended on both layers, so the loop
            // joins the reversed path without a gap.
            for (int i = 1; i < Top.Count; i++)   // one unbroken path on both layers
                Assert.True((Top[i].StartPt - Top[i - 1].EndPt).Norm + (Bot[i].StartPt - Bot[i - 1].EndPt).Norm < 1e-9);
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void EditHint_LeadOutAndLoopPointsMove_DeleteLeadOutMergesSections_DeleteLoopKeepsThem()
    {
        MainForm F = T.Start();
        try
        {
            CEasy3DWpc W = HintedSquare(F);
            CSelector Sel = F.EC.Selector;
            Sel.Clear();
            W.GenExistingHintSelectionList(W.m_TopProfile.Outline.m_MatchPts[0], Sel);
            CBurnHint Out = Sel.GetSelectedHint();   // what EditHint mode takes as SelBurnHint
            Assert.IsType<CTraceOutHint>(Out);
            // The edit point nearest the corner (0,0), where link 0 sits; the distance is
            // discarded.
            int iPt = Out.GetNearestEditPt(new C2DPoint(0, 0), 0, out _);
            Assert.True(Out.MoveEditPtTo(iPt, new C2DPoint(-10, -20)));
            Assert.Equal((-10.0, -20.0), (Out.GetEditPtCoord(iPt).dX, Out.GetEditPtCoord(iPt).dY));
            Assert.True((Out.TopApprox.Last().EndPt - new C2DPoint(-10, -20)).Norm < 1e-9);

            CBurnHint Loop = Link(W, 1).m_BHFwd;
            int iLoopPt = Loop.GetNearestEditPt(new C2DPoint(60, 0), 0, out double dDist);
            Assert.True(dDist < 1e-9);   // 10 past the corner (50,0)
            Assert.True(Loop.MoveEditPtTo(iLoopPt, new C2DPoint(70, 0)));
            Assert.True((Loop.GetEditPtCoord(iLoopPt) - new C2DPoint(70, 0)).Norm < 1e-9);
            // BotLayerFlg reads the loop's bottom point, which ends at (65,5), on the line of the
            // bottom square's edge y = 5.
            Assert.True((Loop.GetEditPtCoord(CBurnHint.BotLayerFlg) - new C2DPoint(65, 5)).Norm < 1e-9);
            W.m_BurnOrder.Invalidate();   // as the mouse up of the drag
            W.GenGCode();
            Assert.StartsWith("G01 X-10.000 Y-20.000 U", GLines(W, "G01").Last());   // the lead-out ends the program
            Assert.Contains("G01 X70.000 Y0.000 U65.000 V5.000", GLines(W, "G01"));

            DeleteHint(F, 1, EBurnHintType.Loop);
            Assert.Null(Link(W, 1).m_BHFwd);
            Assert.Equal(new[] { "0-2", "2-0" }, Order(W));
            // Removing the lead-out merges the outline back into one section from link 2, with a
            // single G00.
            DeleteHint(F, 0, EBurnHintType.TraceOut);
            Assert.Null(Link(W, 0).m_BHBack);
            Assert.Equal(new[] { "2-2" }, Order(W));
            Assert.Single(GLines(W, "G00"));
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void BurnOrderWindow_MoveRow_IndexerAndGCodeFollowTheNewOrder()
    {
        MainForm F = T.Start();
        try
        {
            CEasy3DWpc W = Square(F, 0, 2);
            AddHint(F, EWorkMode.AddStartHint, 2);
            AddHint(F, EWorkMode.AddEndHint, 0);
            // Section labels appear as G-code comment lines in parentheses that begin with
            // Outline.
            string[] Labels() => GLines(W, "(Outline");
            string[] Before = Labels();
            Assert.Equal(new[] { $"({W.m_BurnOrder[0].GenLabel()})", $"({W.m_BurnOrder[1].GenLabel()})" }, Before);
            Assert.NotEqual(Before[0], Before[1]);
            CBurnSection S2 = W.m_BurnOrder[1];
            MoveRow(F, 1, 0);
            Assert.Same(S2, W.m_BurnOrder[0]);
            Assert.Equal(new[] { "2-0", "0-2" }, Order(W));
            Assert.Equal(new[] { Before[1], Before[0] }, Labels());
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void GCode_SquareDesign_ThicknessHeader_OneG00_CornersAsXYTopAndUVBottom()
    {
        MainForm F = T.Start();
        try
        {
            CEasy3DWpc W = Square(F, 0, 2);
            // The thickness is set before GenGCode so the header line carries 12.5.
            W.m_dThick = 12.5;
            W.GenGCode();
            Assert.Contains("(workpiece thickness 12.5 mm)", W.m_GCodeHnd.m_sGCode);
            // X and Y are top coordinates and U and V bottom ones, so the one rapid move goes to
            // (0,0) on top and (5,5) at the bottom.
            Assert.Equal(new[] { "G00 X0.000 Y0.000 U5.000 V5.000" }, GLines(W, "G00"));
            string[] G01 = GLines(W, "G01");
            Assert.Contains("G01 X50.000 Y0.000 U45.000 V5.000", G01);
            Assert.Contains("G01 X50.000 Y50.000 U45.000 V45.000", G01);
            Assert.Contains("G01 X0.000 Y50.000 U5.000 V45.000", G01);
            Assert.Equal("G01 X0.000 Y0.000 U5.000 V5.000", G01.Last());
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void GCode_EmptyWhileAContourIsUnlinked_OncelinkedOneG00PerSection_OutputPanelShowsIt()
    {
        MainForm F = T.Start();
        try
        {
            // Sections exist, yet with one contour unlinked no G-code is produced and the output
            // panel stays empty.
            T.Design(F);   // hole 1 unlinked
            CEasy3DWpc W = F.m_Wpc;
            Assert.True(W.m_BurnOrder.Count > 0);
            Assert.Equal("", W.m_GCodeHnd.m_sGCode);
            Assert.Equal("", F.m_OutputBox.Text);
            Assert.True(W.AddNewLink(W.m_TopProfile.Holes(1).m_MatchPts[0], W.m_BotProfile.Holes(1).m_MatchPts[0]));
            F.Rebuild();
            // Once hole 1 is linked there are three sections and three G00 moves.
            Assert.Equal(3, W.m_BurnOrder.Count);
            Assert.Equal(3, GLines(W, "G00").Length);
            Assert.NotEqual("", W.m_GCodeHnd.m_sGCode);
            Assert.Equal(W.m_GCodeHnd.m_sGCode, F.m_OutputBox.Text);
            Assert.True(F.m_OutputBox.Visible);
        }
        finally { T.Quit(F); }
    }

    /// <summary>Hints (type, side, path on both layers) per link, and the burn order.</summary>
    static string DescribeHints(CEasy3DWpc W)
    {
        // Path lists each segment's start and then the last end point, to at most three decimals,
        // e.g. (50,0) (65,0) for one segment; an empty list would throw at Last.
        string Path(List<C2DSegment> Segs) => string.Join(" ", Segs.Select(s => s.StartPt).Append(Segs.Last().EndPt).Select(P => $"({P.dX:0.###},{P.dY:0.###})"));
        string Hint(CBurnHint H) => H == null ? "-" : $"{H.HintType} {H.m_eOri} {Path(H.TopApprox)} / {Path(H.BotApprox)}";
        // One line per outline link as top index: forward | back, then the burn order, so two
        // workpieces compare as one string.
        return string.Join("\n", W.m_TopProfile.Outline.m_MPtLinks.Select(L => $"{L.m_TopPt.m_iPtInd}: {Hint(L.m_BHFwd)} | {Hint(L.m_BHBack)}"))
            + "\n" + string.Join(" ", Order(W));
    }

    [Fact]
    public void SaveThenLoad_HintsLoopSizeAndBurnOrderComeBack()
    {
        string sFile = Path.GetTempFileName();
        MainForm F = T.Start();
        try
        {
            CEasy3DWpc W = HintedSquare(F);
            CBurnHint Loop = Link(W, 1).m_BHFwd;
            Loop.MoveEditPtTo(CBurnHint.TopLayerFlg, new C2DPoint(65, 0));
            MoveRow(F, 1, 0);
            string sDesign = DescribeHints(W);
            // The loop shows orientation Unused and a top path from the corner (50,0) to the moved
            // point.
            Assert.Contains("Loop Unused (50,0) (65,0)", sDesign);
            Assert.Contains("\n2-0 0-2", sDesign);
            Assert.Equal(EWRRResult.OK, W.Save(sFile));

            // A fresh workpiece with no window loads the file, so everything compared comes from
            // the file alone.
            CEasy3DWpc V = new CEasy3DWpc();
            Assert.Equal(EWRRResult.OK, V.Load(sFile));
            Assert.Equal(sDesign, DescribeHints(V));
        }
        finally
        {
            T.Quit(F);
            File.Delete(sFile);
        }
    }

    [Fact]
    public void HintModesOnAPointOfAnUnlinkedContour_OfferNothingAndDoNotThrow()
    {
        MainForm F = T.Start();
        try
        {
            CEasy3DWpc W = Square(F);
            CMatchPoint MPt = W.m_TopProfile.Outline.m_MatchPts[0];
            W.SetBurnHintFlags(MPt, EEditFlags.Hovered);       // hovering in EditHint / DeleteHint
            Assert.Equal(0, W.GenRunHintSelectionList(MPt, new CSelector()));
            Assert.Equal(0, W.GenRunHintSelectionList(W.m_BotProfile.Outline.m_MatchPts[0], new CSelector()));
        }
        finally { T.Quit(F); }
    }
}
