/*
 * Builds and shows a modal message dialog whose title, caption, text, icon and button set come
 * from a fixed message type. The static ShowMessage overloads all funnel into
 * ShowMessageWithDetail. That method creates a window, fills the optional details memo and
 * collapses it. It then applies the per-type texts and buttons through SetButtons, shows the
 * window modally and disposes it. A shared static flag is raised around every modal ShowDialog
 * made through this class, including the ShowOwnedDialog helpers for arbitrary forms and file
 * dialogs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Easy3DDesigner
{
    public partial class MsgWin : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Selects one of the canned messages in ShowMessageWithDetail. Any value not listed here
        /// falls to the generic error text there.
        /// </summary>
        public enum EMsgType
        {
            eOK,
            eDiscardChangesWarning,
            eDiscardDlgChangesWarning,
            eLayerContainsData,
            e3DWpcNotDesigned,
        }
        /// <summary>
        /// True only while a ShowDialog call made through one of this class's helpers is running.
        /// It is a static field, so it is shared by all windows.
        /// </summary>
        public static volatile bool ms_bInModalMode;

        public              MsgWin()
        {
            InitializeComponent();

            MsgCaptionLab.Text  = "Operation failed";
            MsgLab.Text         = "Unspecified error occured!";
        }

        /// <summary>
        /// Lays out the bottom-right buttons for a MessageBoxButtons choice: a single button sits
        /// at x = 330, and a pair sits at x = 243 and 330. Enumerations not listed leave the
        /// designer layout unchanged: OK only, with Yes and No hidden.
        /// </summary>
        public          void    SetButtons(MessageBoxButtons eBtns)
        {
            switch( eBtns )
            {
            case MessageBoxButtons.OK:
                OKBtn.Visible       = true;
                CancelBtn.Visible   = false;
                OKBtn.Location      = new Point(330, OKBtn.Location.Y);
                break;
            case MessageBoxButtons.OKCancel:
                OKBtn.Visible       = true;
                CancelBtn.Visible   = true;
                // Lets Escape close the dialog with DialogResult.Cancel.
                CancelButton        = CancelBtn;
                OKBtn.Location      = new Point(243, OKBtn.Location.Y);
                CancelBtn.Location  = new Point(330, CancelBtn.Location.Y);
                break;
            case MessageBoxButtons.YesNo:
                OKBtn.Visible       = false;
                CancelBtn.Visible   = false;
                YesBtn.Visible      = true;
                NoBtn.Visible       = true;
                // With this, Escape or the close box yields No, so a discard question is declined
                // by default.
                CancelButton        = NoBtn;
                // Reuses the OK and Cancel buttons' Y so Yes and No sit on the same bottom row.
                YesBtn.Location     = new Point(243, OKBtn.Location.Y);
                NoBtn.Location      = new Point(330, CancelBtn.Location.Y);
                break;
            }
        }

        public static   DialogResult    ShowMessage(        Form Owner, EMsgType eMsg)
        {
            return ShowMessageWithDetail(Owner, eMsg, null, null, null, null, null);
        }

        public static   DialogResult    ShowMessage(        Form Owner, EMsgType eMsg, string S1)
        {
            return ShowMessageWithDetail(Owner, eMsg, S1, null, null, null, null);
        }

        public static   DialogResult    ShowMessage(       Form Owner, EMsgType eMsg, string S1, string S2)
        {
            return ShowMessageWithDetail(Owner, eMsg, S1, S2, null, null, null);
        }

        public static   DialogResult    ShowMessageWithDetail(  Form Owner, EMsgType eMsg, string sEMsg)
        {
            return ShowMessageWithDetail(Owner, eMsg, null, null, null, null, sEMsg);
        }

        /// <summary>
        /// Only sEMsg changes what is shown besides the message type. When it is null or empty, the
        /// details button is hidden and the details cannot be opened.
        /// </summary>
        public static   DialogResult    ShowMessageWithDetail(  Form Owner, EMsgType eMsg, string S1, string S2, string S3, string S4, string sEMsg)
        {
            MsgWin      Win = new MsgWin();

            if( string.IsNullOrEmpty(sEMsg) )
                Win.DetailsBtn.Visible  = false;
            else
                Win.DetailsMemo.Text    = sEMsg;

            // The memo starts enabled, so this first toggle collapses the details section. The
            // window therefore always opens collapsed, at height 209.
            Win.DetailsBtn_Click(Win.DetailsBtn, null);

            switch( eMsg )
            {
            case EMsgType.eOK:
                Win.Text                = "Progress notification";
                Win.MsgCaptionLab.Text  = "Operation successfully completed";
                Win.MsgLab.Text         = "";

                Win.IconPan.ContentImage    = global::Easy3DDesigner.Properties.Resources.Msg_OK_64x64;
                break;
            case EMsgType.eDiscardChangesWarning:
                Win.Text                = "Discard changes?";
                Win.MsgCaptionLab.Text  = "Warning";
                Win.MsgLab.Text         = "You are about to discard unsaved changes. Your modifications will be lost!\r\n" +
                                          "\r\n" +
                                          "Do you really want to discard the changes?";
                Win.SetButtons(MessageBoxButtons.YesNo);

                Win.IconPan.ContentImage    = global::Easy3DDesigner.Properties.Resources.Warning_Edit_64x64;
                break;
            case EMsgType.eDiscardDlgChangesWarning:
                Win.Text                = "Discard changes?";
                Win.MsgCaptionLab.Text  = "Warning";
                Win.MsgLab.Text         = "Closing the window will discard any changes. Modified or newly added data will be lost!\r\n" +
                                          "\r\n" +
                                          "Do you really want to close the window?";
                Win.SetButtons(MessageBoxButtons.YesNo);

                Win.IconPan.ContentImage    = global::Easy3DDesigner.Properties.Resources.Warning_Edit_64x64;
                break;
            case EMsgType.eLayerContainsData:
                Win.Text                = "Warning";
                Win.MsgCaptionLab.Text  = "Layer contains data";
                Win.MsgLab.Text         = "You are about to import new profile into a layer that already contains data.\n" +
                                          "Doing so will remove the existing profile and replace it with the imported one.\n" +
                                            "All match links between layers will be removed as well.\n" +
                                          "\n" +
                                          "Proceed with import anyway?";
                Win.SetButtons(MessageBoxButtons.YesNo);

                Win.IconPan.ContentImage    = global::Easy3DDesigner.Properties.Resources.Warning_Generic_64x64;
                break;
            case EMsgType.e3DWpcNotDesigned:
                Win.Text                = "Warning";
                Win.MsgCaptionLab.Text  = "Invalid workpiece design";
                Win.MsgLab.Text         = "The 3D workpiece design is not fully completed yet\n" +
                                          "or it contains errors.\n" +
                                          "\n" +
                                          "The requested operation can not be performed.";
                Win.SetButtons(MessageBoxButtons.OK);

                Win.IconPan.ContentImage    = global::Easy3DDesigner.Properties.Resources.Warning_Generic_64x64;
                break;
            // Reached only by an EMsgType value outside the defined members, for example an
            // integer cast.
            default:
                Win.Text                = "Generic application error";
                Win.MsgCaptionLab.Text  = "Unspecified application error";
                Win.MsgLab.Text         = "The application encountered an unspecified error.";

                Win.IconPan.ContentImage    = global::Easy3DDesigner.Properties.Resources.Error_Generic_64x64;
                break;
            }

            DialogResult    Result;

            // The flag is set before ShowDialog and cleared after it returns, so it covers exactly
            // the modal period.
            ms_bInModalMode = true;
            Win.Owner       = Owner;
            Result          = Win.ShowDialog();
            ms_bInModalMode = false;
            // ShowDialog does not dispose the form when it closes, so the window created here is
            // released explicitly.
            Win.Dispose();

            return Result;
        }

        /// <summary>
        /// Toggles the details section using DetailsMemo.Enabled as the state. Because the buttons
        /// are bottom-anchored, they move with the height change: going from 396 to 209 lifts them
        /// by 187 pixels.
        /// </summary>
        private void            DetailsBtn_Click(object sender, EventArgs e)
        {
            if( DetailsMemo.Enabled )
            {
                DetailsMemo.Enabled     = false;
                DetailsMemo.Visible     = false;
                DetailsLab.Visible      = false;
                DetailsBtn.Image        = global::Easy3DDesigner.Properties.Resources.DoubleArrowDownBlue_16x16;
                Size                    = new Size(Size.Width, 209);
            }
            else
            {
                DetailsMemo.Enabled     = true;
                DetailsMemo.Visible     = true;
                DetailsLab.Visible      = true;
                DetailsBtn.Image        = global::Easy3DDesigner.Properties.Resources.DoubleArrowUpBlue_16x16;
                Size                    = new Size(Size.Width, 396);
            }
        }

        /// <summary>
        /// Shows a caller-created form modally over Owner while raising the shared flag. The caller
        /// keeps ownership of Win and must dispose it.
        /// </summary>
        public static  DialogResult ShowOwnedDialog(Form Win, Form Owner)
        {
            DialogResult    dlgRes;

            ms_bInModalMode = true;
            Win.Owner       = Owner;
            dlgRes          = Win.ShowDialog();
            ms_bInModalMode = false;

            return dlgRes;
        }
    
        /// <summary>
        /// Same as the form overload, but for a common file dialog, which takes its owner as a
        /// ShowDialog argument instead of through an Owner property.
        /// </summary>
        public static  DialogResult ShowOwnedDialog(FileDialog Win, Form Owner)
        {
            DialogResult    dlgRes;

            ms_bInModalMode = true;
            dlgRes          = Win.ShowDialog(Owner);
            ms_bInModalMode = false;

            return dlgRes;
        }
    }
}
