/*
 * The main window: the workpiece, one edit context shared by the four view handlers and the burn
 * order window, one snapper, and the panels Settings.PanelLayout describes ("Top profile" above
 * "Bottom profile" on the left; "Perspective view", "Unwrap" and "Output" beside them) built from
 * plain Windows Forms containers, with a status bar that shows the edit context's status item.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraBars;
using GalnoNix;
using Geometry;
using IPCommNETSlave;
using OpenGL;

namespace Easy3DDesigner
{
    /// <summary>
    /// Owns one workpiece, one edit context and one snapper for the whole session; the four view
    /// handlers live in the workpiece and get their controls here. Edits set m_bModified, which
    /// CanDiscardChanges checks before New, Open, a replacing import and closing.
    /// </summary>
    public class MainForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Created on first use from the View menu and reused after that.
        /// </summary>
        public  BurnOrderForm       m_BurnOrderWin;
        public  CEasy3DWpc          m_Wpc;
        public  CEditContext        EC;
        public  CSnapPointHandler   m_Snapper;
        public  OpenGLControl       m_TopCtrl, m_BotCtrl, m_PerspCtrl, m_UnwrapCtrl;
        public  TextBox             m_OutputBox;
        private BarStaticItem       m_siStatus;
        private ToolStripStatusLabel m_StatusLab;
        private TextBox             m_ThickBox, m_PrecBox;
        private ToolStripMenuItem   m_ModeMenu;
        // the channel to the host CNC program; the host creates it with the same name base and ring size
        private const string        IPC_NAME_BASE = "Easy3DDesigner";
        /// <summary>
        /// 1048576 bytes, one mebibyte.
        /// </summary>
        private const uint          IPC_BUF_SIZE = 1048576;
        /// <summary>
        /// Null when the channel could not be opened. It is used only through the timer and the
        /// send item, and those exist or are enabled only when it is set.
        /// </summary>
        private CSharedMemoryCommunicator m_Host;
        private Timer               m_HostTimer;
        /// <summary>
        /// Set by edits and by program generation outside Rebuild; cleared after New, after Open
        /// and after a successful save.
        /// </summary>
        public  bool                m_bModified;
        /// <summary>
        /// True while Rebuild runs, so the program generated there does not count as an edit.
        /// </summary>
        private bool                m_bRebuilding;
        // MsgWin shows its generic error page for a message type it does not list
        private const MsgWin.EMsgType eError = (MsgWin.EMsgType)(-1);

        public MainForm()
        {
            Text            = "Easy3D Designer";
            m_siStatus      = new BarStaticItem();
            // The edit context writes its status text to this bar item, and the status label below
            // mirrors it.
            EC              = new CEditContext(m_siStatus);
            m_Snapper       = new CSnapPointHandler();
            m_Wpc           = new CEasy3DWpc();

            m_TopCtrl       = new OpenGLControl();
            m_BotCtrl       = new OpenGLControl();
            m_PerspCtrl     = new OpenGLControl();
            m_UnwrapCtrl    = new OpenGLControl();
            m_OutputBox     = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 8.25f) };
            // a click gives the view the keyboard, so Esc reaches its handler
            foreach (OpenGLControl Ctrl in new[] { m_TopCtrl, m_BotCtrl, m_PerspCtrl, m_UnwrapCtrl })
                Ctrl.MouseDown += (s, e) => ((Control)s).Focus();
            // The handlers hook their mouse and OpenGL events in SetControl. The focus handler
            // above was added first, so it runs before theirs.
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
            // Copies the caption on every change, so the status strip shows the edit context's
            // latest status.
            m_siStatus.CaptionChanged += (s, e) => m_StatusLab.Text = m_siStatus.Caption;

            MenuStrip Menu = new MenuStrip();
            ToolStripMenuItem File = new ToolStripMenuItem("&File");
            File.DropDownItems.Add("&New", null, (s, e) => NewWpc());
            File.DropDownItems.Add("&Open...", null, (s, e) => OpenWpc());
            File.DropDownItems.Add("&Save", null, (s, e) => SaveWpc(false));
            File.DropDownItems.Add("Save &as...", null, (s, e) => SaveWpc(true));
            File.DropDownItems.Add(new ToolStripSeparator());
            File.DropDownItems.Add("&Import profile...", null, (s, e) => ImportProfileFile());
            File.DropDownItems.Add(new ToolStripSeparator());
            // Kept so it can be disabled when no host channel exists.
            ToolStripItem SendItem = File.DropDownItems.Add("Send to &host", null, (s, e) => SendToHost());
            File.DropDownItems.Add(new ToolStripSeparator());
            File.DropDownItems.Add("E&xit", null, (s, e) => Close());
            Menu.Items.Add(File);
            ToolStripMenuItem Mode = new ToolStripMenuItem("&Mode");
            foreach (EWorkMode eMode in new[] { EWorkMode.Pointer, EWorkMode.Move, EWorkMode.Rotate, EWorkMode.AddMatchPt, EWorkMode.DeleteMatchPt, EWorkMode.AddLink, EWorkMode.DeleteLink,
                                                 EWorkMode.AddBurnOffHint, EWorkMode.AddStartHint, EWorkMode.AddEndHint, EWorkMode.AddRunHint, EWorkMode.EditHint, EWorkMode.DeleteHint })
            {
                // The foreach variable is fresh on each pass, so every item's click sets its own
                // mode. The Tag lets SetWorkMode find the item to check.
                Mode.DropDownItems.Add(new ToolStripMenuItem(eMode.ToString(), null, (s, e) => SetWorkMode(eMode)) { Tag = eMode, Checked = eMode == EC.eMode });
            }
            Menu.Items.Add(Mode);
            m_ModeMenu = Mode;
            ToolStripMenuItem View = new ToolStripMenuItem("&View");
            // Fits take effect only when the views reinitialize OpenGL, hence the ReInitViews
            // after them.
            View.DropDownItems.Add("&Zoom to fit", null, (s, e) => { m_Wpc.m_TopHnd.ZoomToFit(); m_Wpc.m_BotHnd.ZoomToFit(); m_Wpc.m_UnwrapHnd.ZoomToFit(); ReInitViews(); });
            View.DropDownItems.Add("&Reset perspective view", null, (s, e) => { m_Wpc.m_PerspHnd.ResetView(); m_PerspCtrl.ReInitializeOpenGL(); });
            View.DropDownItems.Add("&Burn order...", null, (s, e) =>
            {
                if (m_BurnOrderWin == null)
                    m_BurnOrderWin = new BurnOrderForm(this, EC, m_Wpc);
                m_BurnOrderWin.Show();
            });
            View.DropDownItems.Add(new ToolStripSeparator());
            // CheckOnClick flips the check before the click handler runs, so the handler reads the
            // new state.
            View.DropDownItems.Add(new ToolStripMenuItem("Show &match points", null, (s, e) => { EC.bShowMatchPts = ((ToolStripMenuItem)s).Checked; m_Wpc.Invalidate(); }) { CheckOnClick = true, Checked = EC.bShowMatchPts });
            View.DropDownItems.Add(new ToolStripMenuItem("Show &links", null, (s, e) => { EC.bShowLinks = ((ToolStripMenuItem)s).Checked; m_Wpc.Invalidate(); }) { CheckOnClick = true, Checked = EC.bShowLinks });
            View.DropDownItems.Add(new ToolStripSeparator());
            string[] WrapModes = { "Wrap: &none", "Wrap: &solid", "Wrap: &wire" };
            for (int i = 0; i < WrapModes.Length; i++)
            {
                // Copied so each item's handler keeps its own index instead of the loop counter's
                // final value.
                int iMode = i;
                View.DropDownItems.Add(new ToolStripMenuItem(WrapModes[i], null, (s, e) =>
                {
                    EC.iWrapDispMode = iMode;
                    // Only the wrap items carry an int Tag. This checks the chosen wrap item,
                    // unchecks the other two and leaves the remaining View items alone.
                    foreach (ToolStripItem It in View.DropDownItems)
                        if (It is ToolStripMenuItem MI && MI.Tag is int)
                            MI.Checked = (int)MI.Tag == iMode;
                    m_Wpc.Invalidate();
                }) { Tag = i, Checked = i == EC.iWrapDispMode });
            }
            Menu.Items.Add(View);
            m_ThickBox = new TextBox { Width = 70 };
            m_PrecBox = new TextBox { Width = 70 };
            FlowLayoutPanel Tools = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false };
            Tools.Controls.Add(new Label { Text = "Thickness:", AutoSize = true, Anchor = AnchorStyles.Left });
            Tools.Controls.Add(m_ThickBox);
            Tools.Controls.Add(new Label { Text = "Precision:", AutoSize = true, Anchor = AnchorStyles.Left });
            Tools.Controls.Add(m_PrecBox);
            foreach (TextBox Box in new[] { m_ThickBox, m_PrecBox })
            {
                // Pressing Enter and leaving the box both apply the value; NumberEntered skips the
                // rebuild when the value is unchanged, so both firing does no extra work.
                Box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) NumberEntered((TextBox)s); };
                Box.Leave += (s, e) => NumberEntered((TextBox)s);
            }
            // Every generated program is shown in the output box, but only one made outside
            // Rebuild marks the design as changed.
            m_Wpc.m_GCodeHnd.Generated += (s, e) =>
            {
                m_OutputBox.Text = m_Wpc.m_GCodeHnd.m_sGCode;
                if (!m_bRebuilding)
                    m_bModified = true;
            };

            // Windows Forms docks from the last added control back to the first. The status strip
            // takes the bottom, the menu the top, the tool row goes under the menu and Main fills
            // the rest, so this order is needed.
            Controls.Add(Main);
            Controls.Add(Tools);
            Controls.Add(Menu);
            Controls.Add(Status);
            MainMenuStrip = Menu;
            // Fills the title and the two number boxes before the form is shown.
            ShowWpcState();

            // the saved window placement
            StartPosition   = FormStartPosition.Manual;
            Location        = Properties.Settings.Default.AppWinPos;
            Size            = Properties.Settings.Default.AppWinSize;
            WindowState     = Properties.Settings.Default.AppWinState;
            Load += (s, e) =>
            {
                // The splitters keep the proportions of a 1158-pixel-wide client area; a
                // 1600-pixel client gives 1600 * 572 / 1158 = 790 in integer arithmetic. They are
                // set on Load, once the restored size is in place.
                Main.SplitterDistance   = ClientSize.Width * 572 / 1158;
                Left.SplitterDistance   = Left.Height * 382 / 797;
                Right.SplitterDistance  = Right.Height * 466 / 797;
                Bottom.SplitterDistance = Bottom.Width * 383 / 585;
                ShowWpcState();
            };

            Application.AddMessageFilter(new MouseWheelMsgFilter());

            try
            {
                // Any exception while opening the channel leaves m_Host null.
                m_Host = new CSharedMemoryCommunicator(IPC_NAME_BASE, IPC_BUF_SIZE);
            }
            catch (Exception)
            {
                m_Host = null;      // no host: the designer runs on its own
            }
            SendItem.Enabled = m_Host != null;
            if (m_Host != null)
            {
                // The Windows Forms timer ticks on the UI thread, so host messages are handled
                // between other UI events, every 100 ms.
                m_HostTimer = new Timer { Interval = 100 };
                m_HostTimer.Tick += (s, e) => TakeHostMessages();
                m_HostTimer.Start();
            }
        }

        /// <summary>
        /// Handles what the host sent, but not while a modal dialog is open.
        /// </summary>
        void TakeHostMessages()
        {
            // A tick that arrives while a modal dialog is open leaves the messages for a later
            // tick.
            if (MsgWin.ms_bInModalMode)
                return;
            // The timer is stopped while messages are handled. A handler may open a dialog whose
            // message loop would otherwise run another tick inside this one.
            m_HostTimer.Stop();
            byte ucID;
            uint dwLen;
            byte[] aMsg;
            // The modal check is repeated for each message, so a message that opens a dialog ends
            // the loop. Message ids not listed below are passed over.
            while (!MsgWin.ms_bInModalMode && m_Host.PeekMsg(out ucID, out dwLen, out aMsg) == ESMCResult.OK)
            {
                switch (ucID)
                {
                    case CSharedMemoryCommunicator.IPCC_ACTIVATE:
                        if (WindowState == FormWindowState.Minimized)
                            WindowState = FormWindowState.Normal;
                        Activate();
                        BringToFront();
                        break;
                    case CSharedMemoryCommunicator.IPCC_PROFILE_DATA:
                        // A profile from the host takes the same path as one read from a file,
                        // including the layer dialog.
                        ImportProfile(aMsg);
                        break;
                }
            }
            m_HostTimer.Start();
        }

        /// <summary>
        /// Sends the rays of a finished design and its unwrap to the host.
        /// </summary>
        void SendToHost()
        {
            // A design is only sent when every contour is linked and the burn sections pass their
            // check; otherwise the user gets the not-designed message.
            if (!m_Wpc.AreAllContoursLinked() || !m_Wpc.CheckBurnSections())
            {
                MsgWin.ShowMessage(this, MsgWin.EMsgType.e3DWpcNotDesigned);
                return;
            }
            // Both streams are built in memory first, so their byte lengths can go with the
            // messages.
            MemoryStream Rays = new MemoryStream(), Unwrap = new MemoryStream();
            if (m_Wpc.SaveRays(new BinaryWriter(Rays, Encoding.ASCII)) != EWRRResult.OK)
            {
                MsgWin.ShowMessage(this, MsgWin.EMsgType.e3DWpcNotDesigned);
                return;
            }
            m_Wpc.m_Shell.Save(new BinaryWriter(Unwrap, Encoding.ASCII));
            // The unwrap is only sent after the rays went through, and the first failing result is
            // the one reported.
            ESMCResult eRes = m_Host.SendMsg(CSharedMemoryCommunicator.IPCC_3DWPC_RAYS, (uint)Rays.Length, Rays.ToArray());
            if (eRes == ESMCResult.OK)
                eRes = m_Host.SendMsg(CSharedMemoryCommunicator.IPCC_UNWRAP_DATA, (uint)Unwrap.Length, Unwrap.ToArray());
            if (eRes != ESMCResult.OK)
                MsgWin.ShowMessageWithDetail(this, eError, "Sending to the host failed: " + eRes);
        }

        /// <summary>
        /// The content is added before the label. Docking runs from the last added control back, so
        /// the label takes the top 18 pixels and the content fills what is left.
        /// </summary>
        static Control Captioned(string sCaption, Control Content)
        {
            Panel Pan = new Panel { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };
            Content.Dock = DockStyle.Fill;
            Pan.Controls.Add(Content);
            Pan.Controls.Add(new Label { Text = sCaption, Dock = DockStyle.Top, Height = 18, BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText });
            return Pan;
        }

        /// <summary>
        /// Asks before unsaved changes are thrown away; true when there are none, or the user agrees.
        /// </summary>
        bool CanDiscardChanges()
        {
            return !m_bModified || MsgWin.ShowMessage(this, MsgWin.EMsgType.eDiscardChangesWarning) == DialogResult.Yes;
        }

        void ShowWpcState()
        {
            // The title shows the source file only when the workpiece has one.
            Text = "Easy3D Designer" + (string.IsNullOrEmpty(m_Wpc.m_sSourceFile) ? "" : " - " + m_Wpc.m_sSourceFile);
            // Uses the current culture, the same one NumberEntered parses with, so the shown text
            // parses back with the same decimal separator.
            m_ThickBox.Text = m_Wpc.m_dThick.ToString(CultureInfo.CurrentCulture);
            m_PrecBox.Text = m_Wpc.m_dMaxDelta.ToString(CultureInfo.CurrentCulture);

        }

        /// <summary>
        /// Rebuilds what is derived from the profiles and links (approximation, surfaces, unwrap,
        /// machine program) and redraws; not an edit of its own.
        /// </summary>
        public void Rebuild()
        {
            // Set before generation so the Generated handler does not mark the design as modified.
            m_bRebuilding = true;
            m_Wpc.SetPrecision(m_Wpc.m_dMaxDelta);     // contours read since take the workpiece's precision
            // The steps run from the profiles to the output: match points, approximation,
            // tessellation, unwrap, then the program.
            m_Wpc.UpdateMatchingPoints();
            m_Wpc.Approximate();
            m_Wpc.Tesselate(EC);
            m_Wpc.GenUnwrap();
            m_Wpc.GenGCode();
            m_bRebuilding = false;
            // Redraws once, after all derived data is up to date.
            m_Wpc.Invalidate();
        }

        void ZoomAll()
        {
            m_Wpc.m_TopHnd.ZoomToFit();
            m_Wpc.m_BotHnd.ZoomToFit();
            m_Wpc.m_UnwrapHnd.ZoomToFit();
            // Unlike the View menu's fit, this also resets the perspective camera.
            m_Wpc.m_PerspHnd.ResetView();
            ReInitViews();
        }

        /// <summary>
        /// The views set up their projection when OpenGL is initialized, so a new zoom or camera
        /// shows after this.
        /// </summary>
        void ReInitViews()
        {
            foreach (OpenGLControl Ctrl in new[] { m_TopCtrl, m_BotCtrl, m_PerspCtrl, m_UnwrapCtrl })
                Ctrl.ReInitializeOpenGL();
        }

        void NewWpc()
        {
            if (!CanDiscardChanges())
                return;
            // Clears, then rebuilds so the derived data and the output box match the empty
            // workpiece, then fits every view.
            m_Wpc.Clear();
            Rebuild();
            ZoomAll();
            m_bModified = false;
            ShowWpcState();
        }

        void OpenWpc()
        {
            if (!CanDiscardChanges())
                return;
            OpenFileDialog Dlg = new OpenFileDialog { Filter = "Workpiece (*.w3)|*.w3|All files (*.*)|*.*" };
            if (MsgWin.ShowOwnedDialog(Dlg, this) != DialogResult.OK)
                return;
            // On a failed load the workpiece is cleared and the error shown. The rest still runs,
            // so the views and boxes show the empty state.
            EWRRResult eRes = m_Wpc.Load(Dlg.FileName);
            if (eRes != EWRRResult.OK)
            {
                m_Wpc.Clear();
                MsgWin.ShowMessageWithDetail(this, eError, "Opening " + Dlg.FileName + " failed: " + eRes);
            }
            Rebuild();
            // Only the unwrap is refitted; ReInitViews then applies whatever centre and scale each
            // view now holds.
            m_Wpc.m_UnwrapHnd.ZoomToFit();
            ReInitViews();
            m_bModified = false;
            ShowWpcState();
        }

        void SaveWpc(bool bAskName)
        {
            string sFile = m_Wpc.m_sSourceFile;
            // Save as, or a workpiece without a file name, asks for a name; the dialog starts from
            // the current one.
            if (bAskName || string.IsNullOrEmpty(sFile))
            {
                SaveFileDialog Dlg = new SaveFileDialog { Filter = "Workpiece (*.w3)|*.w3|All files (*.*)|*.*", DefaultExt = "w3", FileName = sFile };
                if (MsgWin.ShowOwnedDialog(Dlg, this) != DialogResult.OK)
                    return;
                sFile = Dlg.FileName;
            }
            EWRRResult eRes = m_Wpc.Save(sFile);
            // m_bModified stays set when saving fails.
            if (eRes != EWRRResult.OK)
                MsgWin.ShowMessageWithDetail(this, eError, "Saving " + sFile + " failed: " + eRes);
            else
                m_bModified = false;
            ShowWpcState();
        }

        void ImportProfileFile()
        {
            OpenFileDialog Dlg = new OpenFileDialog { Filter = "All files (*.*)|*.*" };
            if (MsgWin.ShowOwnedDialog(Dlg, this) != DialogResult.OK)
                return;
            // The whole file is read and handed to ImportProfile, the same path that host profile
            // data takes.
            ImportProfile(File.ReadAllBytes(Dlg.FileName));
        }

        /// <summary>
        /// Reads a GalnoNix contour stream into the layer the user picks, replacing what it holds
        /// only when the user agrees; the links and the burn order go with the old profile.
        /// </summary>
        public void ImportProfile(byte[] Data)
        {
            ImportProfileDlg Dlg = new ImportProfileDlg();
            // The dialog is told which layers are empty so it can preset its choice.
            Dlg.PresetLayer(m_Wpc.m_TopProfile.IsEmpty(), m_Wpc.m_BotProfile.IsEmpty());
            if (MsgWin.ShowOwnedDialog(Dlg, this) != DialogResult.OK)
                return;
            // Layer 2 is the bottom profile; any other choice means the top profile.
            CCustom2DProfile P = Dlg.SelectedLayer == 2 ? m_Wpc.m_BotProfile : m_Wpc.m_TopProfile;
            // Replacing a layer that holds data needs two yeses: one to replacing the layer and,
            // when there are unsaved changes, one to discarding them.
            if (!P.IsEmpty() && (MsgWin.ShowMessage(this, MsgWin.EMsgType.eLayerContainsData) != DialogResult.Yes || !CanDiscardChanges()))
                return;
            EWRRResult eRes;
            // The using block disposes the reader and its stream once the contours are read.
            using (BinaryReader R = new BinaryReader(new MemoryStream(Data), Encoding.ASCII))
                eRes = P.LoadV1_00(R);
            // EOF counts as success, like OK. Any other result clears the layer so no partly read
            // contours stay.
            if (eRes != EWRRResult.OK && eRes != EWRRResult.EOF)
            {
                P.Clear();
                MsgWin.ShowMessageWithDetail(this, eError, "The profile could not be read: " + eRes);
            }
            // Orients the contours, creates the system match points and tags them with their
            // layer, then drops the links and burn order that belonged to the old profile.
            P.OrientContours();
            P.GenSystemMatchPts();
            P.SetMatchPtLayer();
            m_Wpc.ClearAllLinks();
            m_Wpc.m_BurnOrder.Clear();
            Rebuild();
            ZoomAll();
            // Set last, because the import is an edit even though Rebuild ran.
            m_bModified = true;
        }

        /// <summary>
        /// Applies the thickness or precision typed in; text that is not a number is refused and
        /// the old value shown again.
        /// </summary>
        void NumberEntered(TextBox Box)
        {
            double dVal;
            // Text that does not parse in the current culture, such as letters, skips the update,
            // and ShowWpcState below puts the old value back.
            if (double.TryParse(Box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dVal))
            {
                // An unchanged value causes no rebuild and no modified mark. This matters because
                // Enter and Leave can both fire for one entry.
                if (Box == m_ThickBox && dVal != m_Wpc.m_dThick)
                {
                    m_Wpc.m_dThick = dVal;
                    Rebuild();
                    m_bModified = true;
                }
                else if (Box == m_PrecBox && dVal != m_Wpc.m_dMaxDelta)
                {
                    // Precision goes through SetPrecision, while thickness is a plain field.
                    m_Wpc.SetPrecision(dVal);
                    Rebuild();
                    m_bModified = true;
                }
            }
            ShowWpcState();
        }

        /// <summary>
        /// Switches the editor tool: the edit context's mode (read on mouse up) and every
        /// handler's own mode (read on mouse down, move and drawing), dropping what is open.
        /// </summary>
        public void SetWorkMode(EWorkMode eMode)
        {
            EC.eMode = eMode;
            // Each handler's mode is set before its open operations are cancelled and the link
            // edit cleared; the match point flags are then recomputed for the new mode and every
            // view redrawn.
            m_Wpc.m_TopHnd.SetWorkMode(eMode);
            m_Wpc.m_BotHnd.SetWorkMode(eMode);
            m_Wpc.m_PerspHnd.SetWorkMode(eMode);
            m_Wpc.m_UnwrapHnd.SetWorkMode(eMode);
            m_Wpc.m_TopHnd.CancelOpenOp();
            m_Wpc.m_BotHnd.CancelOpenOp();
            m_Wpc.m_PerspHnd.CancelOpenOp();
            m_Wpc.ClearLinkEdit();
            m_Wpc.UpdateMatchPtFlags();
            m_Wpc.Invalidate();
            // Checks only the item whose Tag is the new mode; every item in this menu carries an
            // EWorkMode Tag.
            foreach (ToolStripItem It in m_ModeMenu.DropDownItems)
                if (It is ToolStripMenuItem MI)
                    MI.Checked = (EWorkMode)MI.Tag == eMode;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancelling keeps the window open; the base method still runs and raises FormClosing.
            if (!CanDiscardChanges())
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // A minimized window is saved as Normal, so the next start does not open minimized.
            Properties.Settings.Default.AppWinState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState;
            // Position and size are saved only in the normal state, so closing while maximized
            // keeps the last normal bounds for the next start.
            if (WindowState == FormWindowState.Normal)
            {
                Properties.Settings.Default.AppWinPos = Location;
                Properties.Settings.Default.AppWinSize = Size;
            }
            // Writes the window placement settings, which the constructor restores next time.
            Properties.Settings.Default.Save();
            base.OnFormClosed(e);
        }
    }
}
