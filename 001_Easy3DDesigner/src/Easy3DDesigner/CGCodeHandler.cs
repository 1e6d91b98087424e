using System;

namespace Easy3DDesigner
{
    // Generates the machine program of the workpiece. Only what the build needs for now; a later issue fills in its behaviour.
    public class CGCodeHandler
    {
        public CEasy3DWpc   m_Wpc;
        // raised after each rebuild of the program
        public event EventHandler Generated;

        public CGCodeHandler()
        {
            m_Wpc = null;
        }

        public void SetWorkpiece(CEasy3DWpc Wpc)
        {
            m_Wpc = Wpc;
        }

        public void GenGCode()
        {
            Generated?.Invoke(this, EventArgs.Empty);
        }
    }
}
