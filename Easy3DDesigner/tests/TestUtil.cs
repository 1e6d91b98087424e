using System.Reflection;
using System.Text;
using Easy3DDesigner;
using Geometry;

// WinForms under Mono: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class T
{
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    public static object Get(object o, string sField) => o.GetType().GetField(sField, All).GetValue(o);
    public static object Call(object o, string sMethod, params object[] Args) => o.GetType().GetMethod(sMethod, All).Invoke(o, Args);

    /// <summary>The main window as Program starts it, shown.</summary>
    public static MainForm Start()
    {
        MainForm F = new MainForm();
        F.Show();
        Application.DoEvents();
        return F;
    }

    /// <summary>Closes without the unsaved-changes question.</summary>
    public static void Quit(MainForm F)
    {
        if (F == null)
            return;
        F.m_bModified = false;
        F.Close();
    }

    /// <summary>
    /// A GalnoNix contour stream as C2DProfile.SaveV1_00 writes it, scaled by dK. Outline: three
    /// lines and a half circle (0..100 x 0..100); hole 0: a square of four lines; hole 1: a circle of
    /// two half circles. All drawn counterclockwise.
    /// </summary>
    public static byte[] ContourFile(double dK)
    {
        C2DContour Lines(params double[] XY)
        {
            List<C2DPoint> Pts = new List<C2DPoint>();
            for (int i = 0; i < XY.Length; i += 2)
                Pts.Add(new C2DPoint(dK * XY[i], dK * XY[i + 1]));
            return new C2DContour(Pts);
        }
        C2DContour Outline = Lines(0, 50, 0, 0, 100, 0, 100, 50);
        Outline.m_Segs.Add(new C2DCircArcSegment(dK * 100, dK * 50, -dK * 100, 0, -dK * 50, 0, true));
        C2DContour Hole1 = new C2DContour();
        Hole1.m_Segs.Add(new C2DCircArcSegment(dK * 80, dK * 20, -dK * 20, 0, -dK * 10, 0, true));
        Hole1.m_Segs.Add(new C2DCircArcSegment(dK * 60, dK * 20, dK * 20, 0, dK * 10, 0, true));
        C2DProfile P = new C2DProfile { m_Outline = Outline };
        P.m_Holes.Add(Lines(20, 10, 40, 10, 40, 30, 20, 30, 20, 10));
        P.m_Holes.Add(Hole1);
        MemoryStream S = new MemoryStream();
        P.SaveV1_00(new BinaryWriter(S, Encoding.ASCII));
        return S.ToArray();
    }

    /// <summary>MainForm.ImportProfile with its dialogs answered; returns the dialogs seen.</summary>
    public static List<string> Import(MainForm F, byte[] Data, params Action<Form>[] Answers)
    {
        using (Dialogs D = new Dialogs(Answers))
        {
            F.ImportProfile(Data);
            return D.Seen;
        }
    }

    /// <summary>
    /// The test design: the contour file on top, its 0.8 copy at the bottom, the outlines linked at
    /// match points 0 and 2, hole 0 at point 1; hole 1 stays unlinked.
    /// </summary>
    public static void Design(MainForm F)
    {
        Import(F, ContourFile(1), Layer(1));
        Import(F, ContourFile(0.8), Layer(2));
        CEasy3DWpc W = F.m_Wpc;
        CCustom2DProfile Top = W.m_TopProfile, Bot = W.m_BotProfile;
        Assert.True(W.AddNewLink(Top.Outline.m_MatchPts[0], Bot.Outline.m_MatchPts[0]));
        Assert.True(W.AddNewLink(Top.Outline.m_MatchPts[2], Bot.Outline.m_MatchPts[2]));
        Assert.True(W.AddNewLink(Top.Holes(0).m_MatchPts[1], Bot.Holes(0).m_MatchPts[1]));
        F.Rebuild();
    }

    /// <summary>What a workpiece file keeps, as text: equal text, equal design.</summary>
    public static string Describe(CEasy3DWpc W)
    {
        string P2(C2DPoint P) => $"({P.dX:0.######},{P.dY:0.######})";
        string P3(C3DPoint P) => $"({P.dX:0.######},{P.dY:0.######},{P.dZ:0.######})";
        StringBuilder S = new StringBuilder();
        S.AppendLine($"file {W.m_sSourceFile} thick {W.m_dThick} prec {W.m_dMaxDelta}");
        S.AppendLine($"top {W.m_TopHnd.m_dScale} {P2(W.m_TopHnd.m_ptViewCenter)} bot {W.m_BotHnd.m_dScale} {P2(W.m_BotHnd.m_ptViewCenter)}");
        CPerspViewHandler V = W.m_PerspHnd;
        S.AppendLine($"persp {P3(V.m_ptCameraPos)} {P3(V.m_ptCameraRot)} {P3(V.m_ptRotCenter)} {V.m_dFOV} {V.m_dScale}");
        foreach (CCustom2DProfile P in new[] { W.m_TopProfile, W.m_BotProfile })
            for (int c = -1; c < P.m_Holes.Count; c++)
            {
                CCustom2DContour C = P.GetContourByID(c);
                S.AppendLine($"layer {P.m_iID} contour {c} {C.Orientation} prec {C.m_dMaxDelta} approx {C.m_Approx.Count} segs "
                    + string.Join(" ", C.m_Segs.Select(g => g.m_eSegType + P2(g.StartPt))));
                S.AppendLine("  points " + string.Join(" ", C.m_MatchPts.Select(m =>
                    $"{m.m_iProfID}/{m.m_iContourInd}/{m.m_iSegInd}/{m.m_iPtInd}/{m.m_bSystem}{P2(m.m_ptPos)}")));
                S.AppendLine("  links " + (C.m_MPtLinks == null ? "none" : string.Join(" ", C.m_MPtLinks.Select(L =>
                    $"{L.m_TopPt.m_iContourInd}.{L.m_TopPt.m_iPtInd}-{L.m_BotPt.m_iContourInd}.{L.m_BotPt.m_iPtInd}"))));
            }
        S.Append("burn order");
        for (int i = 0; i < W.m_BurnOrder.Count; i++)
            S.Append($" [{W.m_BurnOrder[i].GenLabel()}: {W.m_BurnOrder[i].m_StartLink.m_TopPt.m_iPtInd}-{W.m_BurnOrder[i].m_EndLink.m_TopPt.m_iPtInd}]");
        return S.ToString();
    }

    /// <summary>The import dialog answered: the layer picked (1 top, 2 bottom), then OK.</summary>
    public static Action<Form> Layer(int iLayer) => F =>
    {
        ((DevExpress.XtraEditors.CheckEdit)Get(F, iLayer == 2 ? "BottomRBtn" : "TopRBtn")).Checked = true;
        ((Button)Get(F, "OKBtn")).PerformClick();
    };

    /// <summary>A dialog answered by a click on one of its (private) buttons.</summary>
    public static Action<Form> Click(string sButton) => F => ((Button)Get(F, sButton)).PerformClick();

    /// <summary>
    /// Answers the modal dialogs that open while it lives, in order, as a user would, and records
    /// their type names. A dialog beyond the answers, or one still open a second after its answer,
    /// is cancelled (and recorded with a '!'), so that a test fails rather than hangs.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        readonly System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer { Interval = 50 };
        readonly Queue<Action<Form>> m_Answers;
        readonly Dictionary<Form, int> m_Answered = new Dictionary<Form, int>();
        public readonly List<string> Seen = new List<string>();

        public Dialogs(params Action<Form>[] Answers)
        {
            m_Answers = new Queue<Action<Form>>(Answers);
            m_Timer.Tick += Tick;
            m_Timer.Start();
        }

        void Tick(object sender, EventArgs e)
        {
            foreach (Form F in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!F.Modal || !F.Visible)
                    continue;
                if (m_Answered.TryGetValue(F, out int iTicks))
                {
                    if ((m_Answered[F] = iTicks + 1) == 20)
                    {
                        Seen.Add(F.GetType().Name + "!");
                        F.DialogResult = DialogResult.Cancel;
                    }
                    continue;
                }
                m_Answered[F] = 0;
                if (m_Answers.Count > 0)
                {
                    Seen.Add(F.GetType().Name);
                    m_Answers.Dequeue()(F);
                }
                else
                {
                    Seen.Add(F.GetType().Name + "!");
                    F.DialogResult = DialogResult.Cancel;
                }
            }
        }

        public void Dispose() => m_Timer.Dispose();
    }
}
