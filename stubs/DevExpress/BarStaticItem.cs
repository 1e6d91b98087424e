// Stand-in for the DevExpress WinForms library (XtraBars status text item), written for this project.
// Not a control: it only holds the status text and tells its owner (the main window's status bar) when it changes.
using System;

namespace DevExpress.XtraBars
{
    public class BarStaticItem
    {
        private string m_Caption = string.Empty;

        public string Caption
        {
            get { return m_Caption; }
            set
            {
                value = value ?? string.Empty;
                if (value == m_Caption)
                    return;
                m_Caption = value;
                CaptionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Raised after Caption took a new value.</summary>
        public event EventHandler CaptionChanged;
    }
}
