/*
 * The main window: the workpiece, one edit context shared by the four view handlers and the burn
 * order window, one snapper, and the panels Settings.PanelLayout describes ("Top profile" above
 * "Bottom profile" on the left; "Perspective view", "Unwrap" and "Output" beside them) built from
 * plain Windows Forms containers, with a status bar that shows the edit context's status item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using OpenGL;

namespace Easy3DDesigner
{
    public class MainForm : DevExpress.XtraEditors.XtraForm
    {
        public  BurnOrderForm       m_BurnOrderWin;
        public  CEasy3DWpc          m_Wpc;
        public  CEditContext        EC;
        public  CSnapPointHandler   m_Snapper;
        public  OpenGLControl       m_TopCtrl, m_BotCtrl, m_PerspCtrl, m_UnwrapCtrl;
        public  TextBox             m_OutputBox;
        private BarStaticItem       m_siStatus;
        private ToolStripStatusLabel m_StatusLab;

        public MainForm()
        {
            Text            = "Easy3D Designer";
            m_siStatus      = new BarStaticItem();
            EC              = new CEditContext(m_siStatus);
            m_Snapper       = new CSnapPointHandler();
            m_Wpc           = new CEasy3DWpc();

            m_TopCtrl       = new OpenGLControl();
            m_BotCtrl       = new OpenGLControl();
            m_PerspCtrl     = new OpenGLControl();
            m_UnwrapCtrl    = new OpenGLControl();
            m_OutputBox     = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 8.25f) };
            m_Wpc.m_TopHnd.SetControl(m_TopCtrl, EC, m_Snapper);
            m_Wpc.m_BotHnd.SetControl(m_BotCtrl, EC, m_Snapper);
            m_Wpc.m_PerspHnd.SetControl(m_PerspCtrl, EC, m_Snapper);
            m_Wpc.m_UnwrapHnd.SetControl(m_UnwrapCtrl, EC, m_Snapper);

            // panelContainer1 (left): top profile above bottom profile
            SplitContainer Left = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            Left.Panel1.Controls.Add(Captioned("Top profile", m_TopCtrl));
            Left.Panel2.Controls.Add(Captioned("Bottom profile", m_BotCtrl));
            // beside it: the perspective view above the unwrap and the output
            SplitContainer Bottom = new SplitContainer { Dock = DockStyle.Fill };
            Bottom.Panel1.Controls.Add(Captioned("Unwrap", m_UnwrapCtrl));
            Bottom.Panel2.Controls.Add(Captioned("Output", m_OutputBox));
            SplitContainer Right = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            Right.Panel1.Controls.Add(Captioned("Perspective view", m_PerspCtrl));
            Right.Panel2.Controls.Add(Bottom);
            SplitContainer Main = new SplitContainer { Dock = DockStyle.Fill };
            Main.Panel1.Controls.Add(Left);
            Main.Panel2.Controls.Add(Right);

            StatusStrip Status = new StatusStrip();
            m_StatusLab = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
            Status.Items.Add(m_StatusLab);
            m_siStatus.CaptionChanged += (s, e) => m_StatusLab.Text = m_siStatus.Caption;

            Controls.Add(Main);
            Controls.Add(Status);

            // the saved window placement
            StartPosition   = FormStartPosition.Manual;
            Location        = Properties.Settings.Default.AppWinPos;
            Size            = Properties.Settings.Default.AppWinSize;
            WindowState     = Properties.Settings.Default.AppWinState;
            Load += (s, e) =>
            {
                Main.SplitterDistance   = ClientSize.Width * 572 / 1158;
                Left.SplitterDistance   = Left.Height * 382 / 797;
                Right.SplitterDistance  = Right.Height * 466 / 797;
                Bottom.SplitterDistance = Bottom.Width * 383 / 585;
            };

            Application.AddMessageFilter(new MouseWheelMsgFilter());
        }

        static Control Captioned(string sCaption, Control Content)
        {
            Panel Pan = new Panel { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };
            Content.Dock = DockStyle.Fill;
            Pan.Controls.Add(Content);
            Pan.Controls.Add(new Label { Text = sCaption, Dock = DockStyle.Top, Height = 18, BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText });
            return Pan;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Properties.Settings.Default.AppWinState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState;
            if (WindowState == FormWindowState.Normal)
            {
                Properties.Settings.Default.AppWinPos = Location;
                Properties.Settings.Default.AppWinSize = Size;
            }
            Properties.Settings.Default.Save();
            base.OnFormClosed(e);
        }
    }
}
