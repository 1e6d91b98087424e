// Stand-in for the DevExpress WinForms library (DevExpress.Utils: alignment enums and a label's appearance), written for this project.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Center }

    public enum VertAlignment { Default, Top }

    public enum WordWrap { Default, Wrap }

    /// <summary>Text layout options of an appearance; tells its owner when they change.</summary>
    public class TextOptions
    {
        private VertAlignment m_VAlignment;
        private WordWrap m_WordWrap;
        internal event EventHandler Changed;

        public VertAlignment VAlignment
        {
            get { return m_VAlignment; }
            set { m_VAlignment = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public WordWrap WordWrap
        {
            get { return m_WordWrap; }
            set { m_WordWrap = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }

    /// <summary>Font and text options of a control; Font is the control's own Font.</summary>
    public class AppearanceObject
    {
        private readonly System.Windows.Forms.Control m_Owner;

        internal AppearanceObject(System.Windows.Forms.Control owner)
        {
            m_Owner = owner;
        }

        public Font Font
        {
            get { return m_Owner.Font; }
            set { m_Owner.Font = value; }
        }

        public TextOptions TextOptions { get; } = new TextOptions();
    }
}
