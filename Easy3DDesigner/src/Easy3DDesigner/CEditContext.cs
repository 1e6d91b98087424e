/*
 * Holds the editor's state shared between tools and views: what is selected, which editing step is
 * active, how items are shown, and the prototype hints used to create new ones. The constructor
 * sets the defaults and builds the prototypes once.
 */
using System;
using DevExpress.XtraBars;
using Geometry;
using System.Drawing;

namespace Easy3DDesigner
{
    public class CEditContext
    {
        public EWorkMode        eMode;
        public CSelector        Selector;
        public ELinkEditState   eLinkEditState;
        public EAddHintState    eAddHintState;
        public CBurnSection     SelBurnSec;
        public CBurnHint        SelBurnHint;
        public BarStaticItem    siStatus;
        public Color            clTop;
        public Color            clBottom;
        public Color            clWrap;
        public bool             bShowMatchPts;
        public bool             bShowLinks;
        public int              iWrapDispMode;
        public CTraceInHint     m_BHTemplTrackIn;
        public CLoopHint        m_BHTemplLoop;
        public CTraceOutHint    m_BHTemplTrackOut;

        public                  CEditContext(BarStaticItem StatInfo)
        {
            eMode           = EWorkMode.Pointer;
            Selector        = new CSelector();
            eLinkEditState  = ELinkEditState.NoPtSelected;
            eAddHintState   = EAddHintState.None;
            SelBurnSec      = null;
            SelBurnHint     = null;
            siStatus        = StatInfo;
            clTop           = Color.Brown;
            clBottom        = Color.SteelBlue;
            clWrap          = Color.Orange;
            bShowMatchPts   = true;
            bShowLinks      = true;
            iWrapDispMode   = 1;

            GenBurnHintTemplates();
        }

        private void    GenBurnHintTemplates()
        {
            C2DPoint        t_Pt;
            CEasy3DWpc      ModelWpc    = new CEasy3DWpc(); // Dummy, just to satisfy pointer non-null assumptions

            // Each trace prototype has tangent (1,0), and its end is placed 20 units from the
            // origin, turned -150° for trace-in and -30° for trace-out. Both layers are given the
            // same end.
            m_BHTemplTrackIn            = new CTraceInHint(ModelWpc);
            m_BHTemplTrackIn.m_ptTangent.Assign(1, 0);
            t_Pt                        = m_BHTemplTrackIn.m_ptTangent.Duplicate();
            t_Pt.Rotate(-150.0 * Math.PI / 180.0);
            t_Pt.Scale(20.0 / t_Pt.Norm);
            m_BHTemplTrackIn.m_ptTopEnd = t_Pt;
            m_BHTemplTrackIn.m_ptBotEnd = t_Pt.Duplicate();

            m_BHTemplTrackOut           = new CTraceOutHint(ModelWpc);
            m_BHTemplTrackOut.m_ptTangent.Assign(1, 0);
            t_Pt                        = m_BHTemplTrackOut.m_ptTangent.Duplicate();
            t_Pt.Rotate(-30.0 * Math.PI / 180.0);
            t_Pt.Scale(20.0 / t_Pt.Norm);
            m_BHTemplTrackOut.m_ptTopEnd = t_Pt;
            m_BHTemplTrackOut.m_ptBotEnd = t_Pt.Duplicate();

            m_BHTemplLoop               = new CLoopHint(ModelWpc);
            // The loop prototype uses incoming tangent (0,-1), outgoing tangent (1,0) and size 10.
            // CLoopHint.CreateFromTemplate copies that size into each new loop.
            m_BHTemplLoop.m_ptTangent.Assign(0, -1);
            m_BHTemplLoop.m_ptTan2.Assign(1, 0);
            m_BHTemplLoop.GenLoopPts(10.0);
        }
    }
}
