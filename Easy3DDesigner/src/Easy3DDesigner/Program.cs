/*
 * Starts the Windows Forms app: enables visual styles and DevExpress form skins, registers the
 * bonus skins, selects the "DevExpress Style" skin, then runs the message loop on a new main form.
 */
using System;
using System.Windows.Forms;
using DevExpress.UserSkins;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

namespace Easy3DDesigner
{
    static class Program
    {
        /// <summary>
        /// Assigned just before Application.Run, so other code can reach the running main form;
        /// null until Main creates it.
        /// </summary>
        public static MainForm m_MainF;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            DevExpress.Skins.SkinManager.EnableFormSkins();
            BonusSkins.Register();
            UserLookAndFeel.Default.SetSkinStyle("DevExpress Style");

            m_MainF = new MainForm();
            Application.Run(m_MainF);
        }
    }
}
