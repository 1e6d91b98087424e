/*
 * Exercises the designer's views by calling their protected mouse and key handlers through
 * reflection with synthetic events. Clicks are placed by turning world points into pixels from
 * each view's center and scale. View tests go through With, which starts a main window, loads the
 * profiles, runs the test and quits in finally. Checks cover match points and links, moving and
 * rotating a profile, camera, pan and zoom, View menu options and a cone's triangles caught in
 * OpenGL feedback mode. The remaining tests call workpiece, contour and unwrap methods directly to
 * pin down the rules the designer depends on.
 */
using System.Runtime.InteropServices;
using Easy3DDesigner;
using Geometry;
using OpenGL;
using static System.Windows.Forms.MouseButtons;

// Match points, links, move and rotate, and the views, driven by the views' mouse and keys.
public class ModeAndViewTests
{
    /// <summary>Runs a test on a main window holding both test profiles (bDesign: the linked T.Design).</summary>
    static void With(Action<MainForm, CEasy3DWpc> Test, bool bDesign = false)
    {
        MainForm F = T.Start();
        try
        {
            if (bDesign)
                T.Design(F);
            else
            {
                // Top at full scale and bottom at 0.8, so a bottom point sits at 0.8 times its top
                // counterpart, e.g. top x = 100 against bottom x = 80.
                T.Import(F, T.ContourFile(1), T.Layer(1));
                T.Import(F, T.ContourFile(0.8), T.Layer(2));
            }
            Test(F, F.m_Wpc);
        }
        finally { T.Quit(F); }
    }

    /// <summary>The pixel over world point (X, Y) of a profile view.</summary>
    static Point Px(COrthoProfileHandler H, double X, double Y) => new Point(
        (int)Math.Round((X - H.m_ptViewCenter.dX) / H.m_dScale + H.m_Ctrl.Width / 2.0),
        (int)Math.Round(H.m_Ctrl.Height / 2.0 - (Y - H.m_ptViewCenter.dY) / H.m_dScale));
    /// <summary>
    /// The mapping above treats m_dScale as world units per pixel and flips y: with center (50,25),
    /// scale 0.5 and a 400-pixel-wide control, X = 100 lands at pixel x (100 - 50) / 0.5 + 200 =
    /// 300.
    /// </summary>
    static Point Px(COrthoProfileHandler H, CMatchPoint M) => Px(H, M.m_ptPos.dX, M.m_ptPos.dY);

    /// <summary>The world point under pixel P; iYSign -1: y up (profile views), +1: y down (unwrap).</summary>
    static C2DPoint World(Control C, C2DPoint Ctr, double dScale, Point P, int iYSign = -1)
        => new C2DPoint(Ctr.dX + dScale * (P.X - C.Width / 2.0), Ctr.dY + iYSign * dScale * (P.Y - C.Height / 2.0));

    static void Mouse(Control C, string sEvent, MouseButtons B, Point P, int iDelta = 0)
        => T.Call(C, "OnMouse" + sEvent, new MouseEventArgs(B, B == None ? 0 : 1, P.X, P.Y, iDelta));

    /// <summary>The pointer comes to From, the button goes down, moves to To and comes up there.</summary>
    static void Drag(Control C, MouseButtons B, Point From, Point To)
    {
        // The pointer first moves to From unpressed, as a real mouse does before a press.
        Mouse(C, "Move", None, From);
        Mouse(C, "Down", B, From);
        Mouse(C, "Move", None, To);
        Mouse(C, "Up", B, To);
    }
    static void Click(COrthoProfileHandler H, Point P) => Drag(H.m_Ctrl, Left, P, P);

    static void ShowAllPoints(CEasy3DWpc W)
    {
        // Contour IDs run from -1, the outline, up through the holes, and every match point on
        // them is made visible.
        foreach (CCustom2DProfile P in new[] { W.m_TopProfile, W.m_BotProfile })
            for (int c = -1; c < P.m_Holes.Count; c++)
                P.GetContourByID(c).m_MatchPts.ForEach(M => M.m_bVisible = true);
    }

    /// <summary>
    /// Sorted as strings, so an index past 9 would sort 10-.. before 2-..; empty when the contour
    /// has no link list.
    /// </summary>
    static string Links(CCustom2DContour C) => C.m_MPtLinks == null ? ""
        : string.Join(" ", C.m_MPtLinks.Select(L => $"{L.m_TopPt.m_iPtInd}-{L.m_BotPt.m_iPtInd}").OrderBy(s => s));

    static void AssertAt(double dX, double dY, C2DPoint P)
    {
        Assert.Equal(dX, P.dX, 6);
        Assert.Equal(dY, P.dY, 6);
    }

    /// <summary>
    /// Each segment start, then each match point, of every contour, as new C2DPoint objects, so
    /// lists taken before and after an edit compare index by index.
    /// </summary>
    static List<C2DPoint> Points(CCustom2DProfile P) => Enumerable.Range(-1, P.m_Holes.Count + 1).Select(P.GetContourByID)
        .SelectMany(C => C.m_Segs.Select(g => g.StartPt).Concat(C.m_MatchPts.Select(m => m.m_ptPos))).Select(p => new C2DPoint(p)).ToList();

    [Fact]
    public void AddMatchPt_ClickNearOutlinesAndHole_AddsPointsSnappedToTheMiddle_DeleteMatchPtRemovesOne() => With((F, W) =>
    {
        COrthoProfileHandler Top = W.m_TopHnd, Bot = W.m_BotHnd;
        CCustom2DContour TO = W.m_TopProfile.Outline, TH = W.m_TopProfile.Holes(1);
        F.SetWorkMode(EWorkMode.AddMatchPt);
        // Three pixels are turned into world units per view, since the two views differ in scale.
        double dT = 3 * Top.m_dScale, dB = 3 * Bot.m_dScale;   // 3 pixels off the middle of the segment
        Click(Top, Px(Top, 100 + dT, 25 + dT));                // right edge of the top outline
        Click(Bot, Px(Bot, 80 - dB, 20 - dB));                 // right edge of the bottom outline
        Click(Top, Px(Top, 70, 30 + dT));                      // top of the circle hole
        // Each click lands off a segment's middle: (100,25) on the top outline's right edge,
        // (80,20) on the bottom's, (70,30) on the hole.
        foreach (var (C, dX, dY) in new[] { (TO, 100.0, 25.0), (W.m_BotProfile.Outline, 80.0, 20.0), (TH, 70.0, 30.0) })
        {
            CMatchPoint M = C.m_MatchPts.Single(m => !m.m_bSystem);
            Assert.True(M.m_bVisible && M.m_iContourInd == C.m_MatchPts[0].m_iContourInd);
            AssertAt(dX, dY, M.m_ptPos);
            AssertAt(dX, dY, C.m_Segs[M.m_iSegInd].GetPointForTParam(M.m_dT));
            Assert.Equal(Enumerable.Range(0, C.m_Segs.Count + 1), C.m_MatchPts.Select(m => m.m_iPtInd));
        }
        F.SetWorkMode(EWorkMode.DeleteMatchPt);
        // Delete mode removes only the added top outline point; the hole's count stays at 3.
        Click(Top, Px(Top, 100, 25));
        Assert.Equal(new[] { 0, 1, 2, 3 }, TO.m_MatchPts.Select(m => m.m_iPtInd));
        Assert.DoesNotContain(TO.m_MatchPts, m => !m.m_bSystem);
        Assert.Equal(3, TH.m_MatchPts.Count);
    });

    [Fact]
    public void AddLink_TopThenBottomPoint_MakesTheLink_ACrossingOneIsNotMade_DeleteLinkRemovesOne() => With((F, W) =>
    {
        COrthoProfileHandler Top = W.m_TopHnd, Bot = W.m_BotHnd;
        CCustom2DContour TO = W.m_TopProfile.Outline, BO = W.m_BotProfile.Outline;
        ShowAllPoints(W);
        F.SetWorkMode(EWorkMode.AddLink);
        Click(Top, Px(Top, TO.m_MatchPts[0]));
        Click(Bot, Px(Bot, BO.m_MatchPts[0]));
        Click(Top, Px(Top, TO.m_MatchPts[2]));
        Click(Bot, Px(Bot, BO.m_MatchPts[2]));
        Assert.Equal("0-0 2-2", Links(TO));
        Assert.Single(W.m_Shell.m_Shells);   // the unwrap follows

        Click(Top, Px(Top, TO.m_MatchPts[1]));
        Click(Bot, Px(Bot, BO.m_MatchPts[3]));                 // 1-3 would cross 2-2
        Assert.Equal("0-0 2-2", Links(TO));
        // The rejected bottom click leaves the top point chosen, ready for another bottom point.
        Assert.Equal(ELinkEditState.TopPtSelected, F.EC.eLinkEditState);

        F.SetWorkMode(EWorkMode.DeleteLink);
        Click(Bot, Px(Bot, BO.m_MatchPts[2]));
        Assert.Equal("0-0", Links(TO));

        Assert.True(W.AddNewLink(TO.m_MatchPts[1], BO.m_MatchPts[2]));
        Assert.True(W.AddNewLink(TO.m_MatchPts[2], BO.m_MatchPts[3]));
        Assert.False(W.AddNewLink(TO.m_MatchPts[2], BO.m_MatchPts[1]));   // from the last linked top point, crossing 1-2
        Assert.Equal("0-0 1-2 2-3", Links(TO));
    });

    [Fact]
    public void AllContoursLinked_UnwrapHasOneShellPerLinkedPair() => With((F, W) =>
    {
        // T.Design leaves hole 1 unlinked, so only two pairs have shells.
        Assert.False(W.AreAllContoursLinked());   // hole 1 is not linked
        Assert.Equal(2, W.m_Shell.m_Shells.Count);
        Assert.True(W.AddNewLink(W.m_TopProfile.Holes(1).m_MatchPts[0], W.m_BotProfile.Holes(1).m_MatchPts[1]));
        // Approximate runs before GenUnwrap, as the link tool does.
        W.Approximate();   // as the link tool does after a link
        W.GenUnwrap();
        Assert.True(W.AreAllContoursLinked());
        Assert.Equal(3, W.m_Shell.m_Shells.Count);
        Assert.All(W.m_Shell.m_Shells, S => Assert.NotEmpty(S.m_Parts));
    }, true);

    [Fact]
    public void Unwrap_ShellThatWouldOverlapItself_IsSplitIntoPartsThatKeepEverySegment()
    {
        MainForm F = T.Start();
        try
        {
            T.Import(F, T.ContourFile(1), T.Layer(1));
            T.Import(F, T.ContourFile(0.2), T.Layer(2));
            CEasy3DWpc W = F.m_Wpc;
            W.m_dThick = 0.5;   // a thin plate, the small bottom turned by two points
            Assert.True(W.AddNewLink(W.m_TopProfile.Outline.m_MatchPts[0], W.m_BotProfile.Outline.m_MatchPts[2]));
            W.Approximate();
            W.GenUnwrap();
            List<C2DContour> Parts = W.m_Shell.m_Shells.Single().m_Parts;
            Assert.True(Parts.Count > 1);
            C2DContour TU = new C2DContour(), BU = new C2DContour();
            // The pair unwrapped directly as one piece, with the bottom at z = -0.5, gives the
            // edge count that the split parts must keep.
            new CSimpleUnwrapShell().UnwrapShell(W.m_TopProfile.Outline, 0, W.m_BotProfile.Outline, -0.5, TU, BU);
            // MoveTo segments are jumps, not edges, so they are left out of the count.
            int iEdges = TU.m_Segs.Concat(BU.m_Segs).Count(g => g.m_eSegType != C2DSegment.SegmentType.MoveTo);
            // For example, 40 edges split into 3 parts must give 46 segments.
            Assert.Equal(iEdges + 2 * Parts.Count, Parts.Sum(P => P.m_Segs.Count));   // each part closed by two rungs
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void MoveMode_LeftDrag_MovesTheProfileByTheDrag() => With((F, W) =>
    {
        List<C2DPoint> Before = Points(W.m_TopProfile), Bottom = Points(W.m_BotProfile);
        F.SetWorkMode(EWorkMode.Move);
        // The pointer goes 60 pixels right and 30 up; pixel y falls upward, so the world shift is
        // +60 and +30 times the scale.
        Drag(F.m_TopCtrl, Left, new Point(200, 200), new Point(260, 170));
        double dX = 60 * W.m_TopHnd.m_dScale, dY = 30 * W.m_TopHnd.m_dScale;
        List<C2DPoint> After = Points(W.m_TopProfile), Bottom2 = Points(W.m_BotProfile);
        for (int i = 0; i < Before.Count; i++)
            AssertAt(Before[i].dX + dX, Before[i].dY + dY, After[i]);
        for (int i = 0; i < Bottom.Count; i++)
            AssertAt(Bottom[i].dX, Bottom[i].dY, Bottom2[i]);
        // The outline's approximation moved too: its right edge, at 100 before, now sits at 100 +
        // dX.
        Assert.Equal(100 + dX, W.m_TopProfile.Outline.m_Approx.Max(g => g.EndPt.dX), 6);   // approximated again
    });

    [Fact]
    public void RotateMode_LeftDragStraightUp_TurnsTheProfileAQuarterAboutTheReference() => With((F, W) =>
    {
        Point From = new Point(200, 200);
        C2DPoint R = World(F.m_TopCtrl, W.m_TopHnd.m_ptViewCenter, W.m_TopHnd.m_dScale, From);
        List<C2DPoint> Before = Points(W.m_TopProfile);
        F.SetWorkMode(EWorkMode.Rotate);
        Drag(F.m_TopCtrl, Left, From, new Point(200, 150));
        List<C2DPoint> After = Points(W.m_TopProfile);
        // Dragging 50 pixels up turns the profile a quarter counterclockwise about the reference:
        // a point 10 right of it ends 10 above it.
        for (int i = 0; i < Before.Count; i++)
            AssertAt(R.dX - (Before[i].dY - R.dY), R.dY + (Before[i].dX - R.dX), After[i]);
    });

    [Fact]
    public void Esc_InTheMiddleOfALink_DropsTheChosenTopPoint_NextBottomClickStartsANewLink() => With((F, W) =>
    {
        ShowAllPoints(W);
        F.SetWorkMode(EWorkMode.AddLink);
        Click(W.m_TopHnd, Px(W.m_TopHnd, W.m_TopProfile.Outline.m_MatchPts[0]));
        Assert.Equal(ELinkEditState.TopPtSelected, F.EC.eLinkEditState);
        T.Call(F.m_TopCtrl, "OnKeyPress", new KeyPressEventArgs((char)27));
        Assert.Equal(ELinkEditState.NoPtSelected, F.EC.eLinkEditState);
        Click(W.m_BotHnd, Px(W.m_BotHnd, W.m_BotProfile.Outline.m_MatchPts[0]));
        Assert.Equal("", Links(W.m_TopProfile.Outline));
        // The bottom click after Esc starts a new link from the bottom instead of finishing one.
        Assert.Equal(ELinkEditState.BottomPtSelected, F.EC.eLinkEditState);
    });

    /// <summary>
    /// Feedback functions are called straight from libGL.so.1, on the context made current by
    /// ReInitializeOpenGL.
    /// </summary>
    [DllImport("libGL.so.1")] static extern void glFeedbackBuffer(int iSize, uint eType, IntPtr pBuffer);
    [DllImport("libGL.so.1")] static extern int glRenderMode(uint eMode);

    [Fact]
    public void PerspectiveView_MatchPointMarker_ConeWallIsClosed_LitOtherwiseThanItsBase() => With((F, W) =>
    {
        F.m_PerspCtrl.ReInitializeOpenGL();   // the view's context is current, with its lights
        IntPtr pBuf = Marshal.AllocHGlobal(4 * 4096);
        float[] B;
        try
        {
            glFeedbackBuffer(4096, 0x0602, pBuf);   // GL_3D_COLOR: x, y, z, r, g, b, a a vertex
            glRenderMode(0x1C01);                    // GL_FEEDBACK
            // A ±10 orthographic box, with the modelview tilted and then turned -90 about x before
            // the cone is drawn.
            OGL.glMatrixMode(OGL.GL_PROJECTION);
            OGL.glLoadIdentity();
            OGL.glOrtho(-10, 10, -10, 10, -10, 10);
            OGL.glMatrixMode(OGL.GL_MODELVIEW);
            OGL.glLoadIdentity();
            OGL.glRotatef(25, 1, 0, 0);
            OGL.glRotatef(10, 0, 0, 1);
            OGL.glColor4f(1, 1, 1, 1);
            OGL.glRotatef(-90, 1, 0, 0);
            // the cone of the view's match point marker, drawn as its list is made (replaying the
            // list in feedback mode gives back only its first primitive here)
            typeof(OGL).Assembly.GetType("OpenGL.OGLH").GetMethod("glhCone").Invoke(null, new object[] { 0f, -6f, 0f, 2f, 6f, 8 });
            // Leaving feedback mode returns the number of floats written, which sizes the copy.
            B = new float[glRenderMode(0x1C00)];
            Marshal.Copy(pBuf, B, 0, B.Length);
        }
        finally { Marshal.FreeHGlobal(pBuf); }
        List<float[][]> Tris = new List<float[][]>();   // polygon tokens: 0x0703, count, the vertices
        // Each polygon token is followed by its vertex count and 7 floats per vertex, so a
        // triangle takes 2 + 21 = 23 floats.
        for (int i = 0; i < B.Length; i += 2 + 7 * (int)B[i + 1])
            Tris.Add(Enumerable.Range(0, (int)B[i + 1]).Select(v => B.Skip(i + 2 + 7 * v).Take(7).ToArray()).ToArray());
        Assert.All(Tris, t => Assert.Equal(3, t.Length));
        // Twice the triangle's area in window x and y, used only against a small threshold to drop
        // edge-on triangles.
        double Area(float[][] t) => Math.Abs((t[1][0] - t[0][0]) * (t[2][1] - t[0][1]) - (t[2][0] - t[0][0]) * (t[1][1] - t[0][1]));
        List<float[][]> Wall = Tris.Skip(8).ToList();   // after the eight triangles of the base fan
        // Exactly eight wall triangles have area, as many as the base fan has.
        Assert.Equal(8, Wall.Count(t => Area(t) > 1e-3));
        // a rim point of the wall is lit otherwise than the same point of the base, which faces down
        float[][] Base = Tris.Take(8).SelectMany(t => t).ToArray();
        // For each wall triangle, the base vertex at the position of its first vertex is found,
        // and their colour values, indices 3 to 6, must differ; First throws if no base vertex
        // matches.
        Assert.All(Wall.Where(t => Area(t) > 1e-3), t => Assert.NotEqual(
            Base.First(v => Math.Abs(v[0] - t[0][0]) + Math.Abs(v[1] - t[0][1]) + Math.Abs(v[2] - t[0][2]) < 1e-3).Skip(3), t[0].Skip(3)));
    });

    /// <summary>
    /// Ampersands are stripped so items match without their access keys; Single fails on a missing
    /// or repeated item.
    /// </summary>
    static ToolStripMenuItem ViewItem(MainForm F, string sText) => F.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
        .Single(m => m.Text == "&View").DropDownItems.OfType<ToolStripMenuItem>().Single(m => m.Text.Replace("&", "") == sText);

    [Fact]
    public void PerspectiveView_RightDragOrbits_MiddleDragPans_WheelZooms_ResetViewComesBack() => With((F, W) =>
    {
        CPerspViewHandler V = W.m_PerspHnd;
        (double X, double Y, double Z) Pos() => (V.m_ptCameraPos.dX, V.m_ptCameraPos.dY, V.m_ptCameraPos.dZ);
        (double X, double Y, double Z) Rot() => (V.m_ptCameraRot.dX, V.m_ptCameraRot.dY, V.m_ptCameraRot.dZ);
        var (P0, R0) = (Pos(), Rot());
        Drag(F.m_PerspCtrl, Right, new Point(100, 100), new Point(140, 80));   // right: turns about z; up: tilts
        // A right drag 40 right and 20 up changes only rotation: the z turn grows, the x tilt
        // shrinks and the position stays.
        Assert.True(Rot().Z > R0.Z && Rot().X < R0.X && Pos() == P0);
        var R1 = Rot();
        Drag(F.m_PerspCtrl, Middle, new Point(100, 100), new Point(130, 120)); // the scene follows the pointer
        Assert.True(Pos().X < P0.X && Pos().Y > P0.Y && Pos().Z == P0.Z && Rot() == R1);
        Mouse(F.m_PerspCtrl, "Wheel", None, new Point(100, 100), 120);
        Assert.True(Pos().Z > P0.Z);
        Mouse(F.m_PerspCtrl, "Wheel", None, new Point(100, 100), -120);
        // One wheel notch in and one out cancel to 9 digits.
        Assert.Equal(P0.Z, Pos().Z, 9);
        ViewItem(F, "Reset perspective view").PerformClick();
        Assert.Equal((P0, R0), (Pos(), Rot()));
    });

    [Fact]
    public void ViewMenu_DisplayOptions_SetWhatThePerspectiveViewDraws() => With((F, W) =>
    {
        ViewItem(F, "Show match points").PerformClick();
        ViewItem(F, "Show links").PerformClick();
        ViewItem(F, "Wrap: wire").PerformClick();
        Assert.False(F.EC.bShowMatchPts || F.EC.bShowLinks);
        // Wire is mode 2, matching its place after none and solid; only its item is checked.
        Assert.Equal(2, F.EC.iWrapDispMode);
        Assert.Equal(new[] { false, false, true }, new[] { "none", "solid", "wire" }.Select(s => ViewItem(F, "Wrap: " + s).Checked));
        F.m_PerspCtrl.Refresh();   // draws the wired wrap
    }, true);

    [Fact]
    public void ProfileView_MiddleDrag_ThePointUnderThePointerStaysUnderIt() => With((F, W) =>
    {
        COrthoProfileHandler H = W.m_BotHnd;
        C2DPoint Under = World(F.m_BotCtrl, H.m_ptViewCenter, H.m_dScale, new Point(100, 100));
        Drag(F.m_BotCtrl, Middle, new Point(100, 100), new Point(130, 80));
        // After a middle drag, the same world point lies under the new pointer position.
        AssertAt(Under.dX, Under.dY, World(F.m_BotCtrl, H.m_ptViewCenter, H.m_dScale, new Point(130, 80)));
    });

    [Fact]
    public void UnwrapView_WheelZooms_MiddleDragPans_ZoomToFitShowsTheWholeShell() => With((F, W) =>
    {
        CUnwrapViewHandler U = W.m_UnwrapHnd;
        Control C = F.m_UnwrapCtrl;
        double dScale = U.m_dScale;
        Mouse(C, "Wheel", None, new Point(50, 50), 120);
        // One notch multiplies the scale by 1.1f, a float, so the expected value uses 1.1f too; it
        // differs from 1.1 past the seventh digit.
        Assert.Equal(dScale * 1.1f, U.m_dScale, 9);
        C2DPoint Under = World(C, U.m_ptViewCenter, U.m_dScale, new Point(100, 100), 1);
        Drag(C, Middle, new Point(100, 100), new Point(60, 140));
        AssertAt(Under.dX, Under.dY, World(C, U.m_ptViewCenter, U.m_dScale, new Point(60, 140), 1));

        ViewItem(F, "Zoom to fit").PerformClick();
        // GetBoundRect is reached by reflection, and the Rect's values are read by property name.
        object R = T.Call(W.m_Shell, "GetBoundRect");   // a System.Windows.Rect
        double B(string s) => (double)R.GetType().GetProperty(s).GetValue(R);
        double dW = U.m_dScale * C.Width / 2, dH = U.m_dScale * C.Height / 2, dX = U.m_ptViewCenter.dX, dY = U.m_ptViewCenter.dY;
        Assert.True(B("Left") >= dX - dW && B("Right") <= dX + dW && B("Top") >= dY - dH && B("Bottom") <= dY + dH);
        // A width over half-width ratio above 1.8 means the shell spans more than 90% of the view
        // in at least one direction.
        Assert.True(Math.Max(B("Width") / dW, B("Height") / dH) > 1.8);   // and fills the view
    }, true);

    // Rules the designer rests on.

    [Fact]
    public void CanLinkOnePoint_NeedsAVisiblePointOnAFreeContourOfTheSameKindInTheOtherLayer() => With((F, W) =>
    {
        CCustom2DProfile Top = W.m_TopProfile, Bot = W.m_BotProfile;
        // No bottom point is visible yet, so the top point has nothing to link to.
        Assert.False(W.CanLink(Top.Outline.m_MatchPts[0]));       // no point shown yet
        Bot.Outline.m_MatchPts[1].m_bVisible = true;
        Assert.True(W.CanLink(Top.Outline.m_MatchPts[0]));
        Assert.False(W.CanLink(Top.Holes(0).m_MatchPts[0]));      // an outline point does not serve a hole
        Bot.Holes(1).m_MatchPts[0].m_bVisible = true;
        // A visible point on a bottom hole serves, here hole 1 for top hole 0.
        Assert.True(W.CanLink(Top.Holes(0).m_MatchPts[0]));
        Assert.False(W.CanLink(Bot.Holes(0).m_MatchPts[0]));      // from the bottom: the top shows nothing
    });

    [Fact]
    public void ContourMoveThenRotate_LinesAndArcFollow()
    {
        C2DContour C = new C2DContour(new List<C2DPoint> { new C2DPoint(0, 0), new C2DPoint(10, 0) });
        C.m_Segs.Add(new C2DCircArcSegment(10, 0, -10, 10, -10, 0, true));   // quarter circle about (0,0)
        C2DSegment[] S = C.m_Segs.ToArray();
        C2DCircArcSegment A = (C2DCircArcSegment)S[1];
        // The arc is given an approximation tolerance so that m_LinPts holds points to check after
        // the move.
        A.SetAllowedDelta(0.1);
        // The shift (5,-3) takes the line end (10,0) to (15,-3), the arc end (0,10) to (5,7) and
        // the arc's centre to (5,-3); its 45° midpoint sits √50 along each axis from the centre,
        // since 10/√2 = √50.
        C.Move(new C2DPoint(5, -3));
        AssertAt(15, -3, S[0].EndPt);
        AssertAt(5, 7, S[1].EndPt);
        AssertAt(5 + Math.Sqrt(50), -3 + Math.Sqrt(50), S[1].GetPointForTParam(0.5));
        Assert.All(A.m_LinPts, P => Assert.Equal(10, Math.Sqrt((P.dX - 5) * (P.dX - 5) + (P.dY + 3) * (P.dY + 3)), 6));   // the approximation came along
        C.Rotate(new C2DPoint(5, -3), Math.PI / 2);   // (x, y) -> (5 - y, -3 + x)
        // Rotating (15,-3), 10 right of the centre, gives the point 10 above it, (5,7); the arc
        // end (5,7) goes to (-5,-3).
        AssertAt(5, 7, S[0].EndPt);
        AssertAt(5, 7, S[1].StartPt);
        AssertAt(-5, -3, S[1].EndPt);
        AssertAt(5 - Math.Sqrt(50), -3 + Math.Sqrt(50), S[1].GetPointForTParam(0.5));
    }

    [Fact]
    public void LinkedPair_WithAFatPoint_TopAndBottomApproximateAlike_UnwrapKeepsEdgeAndRungLengths() => With((F, W) =>
    {
        CCustom2DContour TO = W.m_TopProfile.Outline, BO = W.m_BotProfile.Outline;
        Assert.True(W.AddNewLink(TO.m_MatchPts[0], BO.m_MatchPts[0]));
        // A second link on top point 0 makes it a fat point joined to two bottom points.
        Assert.True(W.AddNewLink(TO.m_MatchPts[0], BO.m_MatchPts[1]));   // one top point, two bottom points
        Assert.True(W.AddNewLink(TO.m_MatchPts[2], BO.m_MatchPts[3]));
        W.Approximate();
        Assert.Equal(TO.m_Approx.Count, BO.m_Approx.Count);
        Assert.Contains(TO.m_Approx, g => g.m_eSegType == C2DSegment.SegmentType.MoveTo);

        C2DContour TU = new C2DContour(), BU = new C2DContour();
        Assert.True(new CSimpleUnwrapShell().UnwrapShell(TO, 0, BO, -W.m_dThick, TU, BU));
        Assert.Equal((TO.m_Approx.Count, TO.m_Approx.Count), (TU.m_Segs.Count, BU.m_Segs.Count));
        Assert.Equal(TO.m_Approx.Sum(g => g.Length), TU.m_Segs.Sum(g => g.Length), 6);
        Assert.Equal(BO.m_Approx.Sum(g => g.Length), BU.m_Segs.Sum(g => g.Length), 6);
        for (int i = 0; i < TU.m_Segs.Count; i++)
        {
            C2DPoint D = BO.m_Approx[i].StartPt - TO.m_Approx[i].StartPt;
            // Each rung keeps its 3D length: a top-to-bottom offset of (3,4) with thickness 12
            // unwraps to a rung 13 long.
            Assert.Equal(Math.Sqrt(D.dX * D.dX + D.dY * D.dY + W.m_dThick * W.m_dThick), TU.m_Segs[i].StartPt.Distance(BU.m_Segs[i].StartPt), 6);
        }
    });
}
