/*
 * Starts the real main window and checks three things: its four OpenGL views are wired to their
 * handlers, the mouse wheel zooms only the view it reaches, and the window placement survives a
 * close and restart. The placement test writes back and saves the settings it found.
 */
using System.Reflection;
using Easy3DDesigner;
using OpenGL;

// The designer starts.
public class StartTests
{
    [Fact]
    public void Start_ShowsFourOpenGLViews_EachHandlerHasItsControlAndTheSharedEditContext()
    {
        MainForm F = T.Start();
        try
        {
            CEasy3DWpc W = F.m_Wpc;
            var Views = new (OpenGLControl Ctrl, OpenGLControl HndCtrl, CEditContext EC)[]
            {
                (F.m_TopCtrl, W.m_TopHnd.m_Ctrl, W.m_TopHnd.m_EC),
                (F.m_BotCtrl, W.m_BotHnd.m_Ctrl, W.m_BotHnd.m_EC),
                (F.m_PerspCtrl, W.m_PerspHnd.m_Ctrl, W.m_PerspHnd.m_EC),
                (F.m_UnwrapCtrl, W.m_UnwrapHnd.m_Ctrl, W.m_UnwrapHnd.m_EC),
            };
            Assert.Equal(4, Views.Select(v => v.Ctrl).Distinct().Count());
            Assert.NotNull(F.EC);
            foreach (var V in Views)
            {
                // Each handler draws on the control the form shows and edits through the form's
                // one shared edit context.
                Assert.Same(V.Ctrl, V.HndCtrl);
                Assert.Same(F.EC, V.EC);
                Assert.Same(F, V.Ctrl.FindForm());
                Assert.True(V.Ctrl.Visible && V.Ctrl.Width > 0 && V.Ctrl.Height > 0);
                V.Ctrl.Refresh();   // the first paint sets up the view's OpenGL context
                // A non-zero m_hRC after the paint shows that the view's context was created.
                Assert.NotEqual(IntPtr.Zero, (IntPtr)T.Get(V.Ctrl, "m_hRC"));
            }
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void MouseWheel_OverProfileView_ZoomsThatView()
    {
        MainForm F = T.Start();
        try
        {
            COrthoProfileHandler Top = F.m_Wpc.m_TopHnd, Bot = F.m_Wpc.m_BotHnd;
            double dTop = Top.m_dScale, dBot = Bot.m_dScale;
            // One forward wheel notch (delta 120) at (40,40), sent to the top view only.
            T.Call(F.m_TopCtrl, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 40, 40, 120));
            // m_dScale is world units per pixel; the program's wheel forward widens the view by 1.1
            Assert.Equal(dTop * 1.1f, Top.m_dScale, 9);
            // The bottom view's scale stays untouched, because the event goes only to the control
            // it is sent to.
            Assert.Equal(dBot, Bot.m_dScale);
        }
        finally { T.Quit(F); }
    }

    [Fact]
    public void Close_SavesWindowPlacement_NextWindowComesBackThere()
    {
        object Settings = typeof(MainForm).Assembly.GetType("Easy3DDesigner.Properties.Settings")
            .GetProperty("Default").GetValue(null);
        PropertyInfo SizeP = Settings.GetType().GetProperty("AppWinSize"), PosP = Settings.GetType().GetProperty("AppWinPos");
        // The stored size and position are kept so that the finally block can write them back.
        object OldSize = SizeP.GetValue(Settings), OldPos = PosP.GetValue(Settings);
        MainForm F = T.Start(), G = null;
        try
        {
            F.Location = new Point(40, 30);
            F.Size = new Size(900, 700);
            // Pending messages run before Close so that the move and resize are in place when the
            // form saves them.
            Application.DoEvents();
            F.Close();
            T.Call(Settings, "Reload");   // what Save wrote, as the next start reads it
            Assert.Equal(new Size(900, 700), SizeP.GetValue(Settings));
            G = T.Start();
            Assert.Equal(new Point(40, 30), G.Location);
            Assert.Equal(new Size(900, 700), G.Size);
        }
        finally
        {
            // G is still null when an assertion fails before the second start, and Quit returns on
            // null.
            T.Quit(G);
            SizeP.SetValue(Settings, OldSize);
            PosP.SetValue(Settings, OldPos);
            T.Call(Settings, "Save");
        }
    }
}
