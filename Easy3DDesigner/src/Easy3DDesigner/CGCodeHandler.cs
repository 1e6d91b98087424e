using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Geometry;

namespace Easy3DDesigner
{
    // Generates the machine program of the workpiece for 4-axis taper cutting: the burn sections
    // in burn order, each with its hints, the top layer's point as X Y and the bottom layer's as U V.
    public class CGCodeHandler
    {
        public CEasy3DWpc   m_Wpc;
        public string       m_sGCode;       // the program of the last GenGCode, empty for an unfinished design
        // raised after each rebuild of the program
        public event EventHandler Generated;

        public CGCodeHandler()
        {
            m_Wpc = null;
            m_sGCode = "";
        }

        public void SetWorkpiece(CEasy3DWpc Wpc)
        {
            m_Wpc = Wpc;
        }

        public void GenGCode()
        {
            m_sGCode = Generate();
            Generated?.Invoke(this, EventArgs.Empty);
        }

        private static string XYUV(C2DPoint Top, C2DPoint Bot)
        {
            return string.Format(CultureInfo.InvariantCulture, " X{0:0.000} Y{1:0.000} U{2:0.000} V{3:0.000}", Top.dX, Top.dY, Bot.dX, Bot.dY);
        }

        private string Generate()
        {
            if (m_Wpc == null || m_Wpc.m_BurnOrder.Count == 0 || !m_Wpc.AreAllContoursLinked() || !m_Wpc.CheckBurnSections())
                return "";
            StringBuilder Prog = new StringBuilder();
            Prog.AppendLine("(4-axis taper cut: X Y top layer, U V bottom layer)");
            Prog.AppendLine(string.Format(CultureInfo.InvariantCulture, "(workpiece thickness {0:0.###} mm)", m_Wpc.m_dThick));
            Prog.AppendLine("G21 G90");
            List<C2DSegment> TopSegs = new List<C2DSegment>(), BotSegs = new List<C2DSegment>();
            for (int i = 0; i < m_Wpc.m_BurnOrder.Count; i++)
            {
                CBurnSection Sect = m_Wpc.m_BurnOrder[i];
                if (Sect.m_StartLink == null || Sect.m_EndLink == null)
                    return "";
                Sect.GetHintedApproximations(TopSegs, BotSegs);
                if (TopSegs.Count == 0 || TopSegs.Count != BotSegs.Count)
                    return "";
                Prog.AppendLine("(" + Sect.GenLabel() + ")");
                Prog.AppendLine("G00" + XYUV(TopSegs[0].StartPt, BotSegs[0].StartPt));
                for (int s = 0; s < TopSegs.Count; s++)
                    Prog.AppendLine("G01" + XYUV(TopSegs[s].EndPt, BotSegs[s].EndPt));
            }
            Prog.AppendLine("M30");
            return Prog.ToString();
        }
    }
}
