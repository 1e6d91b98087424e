using System;
using Geometry;

namespace Easy3DDesigner {
    // Corner loop run hint. Only what the build needs for now; a later issue fills in its behaviour.
    public class CLoopHint : CBurnHint {

        public CLoopHint(CEasy3DWpc Wpc) : base(Wpc) {
            m_eType = EBurnHintType.Loop;
            m_ptTan2 = new C2DPoint(0.0, 0.0);
        }

        #region Members
        public C2DPoint m_ptTan2;       // outgoing tangent (m_ptTangent is the incoming one)
        #endregion

        #region Operations
        public void GenLoopPts(double dSize) {
        }
        #endregion
    }
}
