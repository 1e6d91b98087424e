using System;
using System.Collections.Generic;
using System.Data;
using Geometry;

namespace Easy3DDesigner
{
    // Burn order of the sections. The order lives in the rows of m_Sections: the burn order
    // window binds the table and moves rows directly, the indexer reads them back in row order.
    public class CSectionList
    {
        public const string     SectionCol   = "Section";      // the CBurnSection
        public const string     LabelCol     = "Label";        // CBurnSection.GenLabel()
        public const string     DirectionCol = "Direction";    // (int)CBurnSection.BurnDirection: -1 CW, 0 invalid, +1 CCW

        public CEasy3DWpc       m_Parent;
        public DataTable        m_Sections;

        public CSectionList(CEasy3DWpc Parent)
        {
            m_Parent    = Parent;
            m_Sections  = new DataTable("BurnOrder");
            m_Sections.Columns.Add(SectionCol, typeof(object));
            m_Sections.Columns.Add(LabelCol, typeof(string)).DefaultValue = "";
            m_Sections.Columns.Add(DirectionCol, typeof(int)).DefaultValue = 0;
        }

        public int Count
        {
            get { return m_Sections.Rows.Count; }
        }

        public CBurnSection this[int iInd]
        {
            get { return m_Sections.Rows[iInd][SectionCol] as CBurnSection; }
        }

        public void Clear()
        {
            m_Sections.Rows.Clear();
        }

        public void Add(CBurnSection Sect)
        {
            Insert(Count, Sect);
        }

        public void Insert(int iPos, CBurnSection Sect)
        {
            DataRow     R = m_Sections.NewRow();
            R[SectionCol] = Sect;
            if (iPos < 0 || iPos > Count)
                iPos = Count;
            m_Sections.Rows.InsertAt(R, iPos);
            UpdateSections();
        }

        public void RemoveAt(int iPos)
        {
            m_Sections.Rows.RemoveAt(iPos);
            UpdateSections();
        }

        public void Replace(int iPos, CBurnSection Sect)
        {
            m_Sections.Rows[iPos][SectionCol] = Sect;
            UpdateSections();
        }

        public int IndexOf(CBurnSection Sect)
        {
            for (int i = 0; i < m_Sections.Rows.Count; i++)
            {
                if (Object.ReferenceEquals(m_Sections.Rows[i][SectionCol], Sect))
                    return i;
            }
            return -1;
        }

        // sections of the given top contour (-1 = outline), in burn order
        public List<CBurnSection> GetContourSections(int iContourInd)
        {
            List<CBurnSection>  Ret = new List<CBurnSection>();
            for (int i = 0; i < Count; i++)
            {
                CBurnSection    Sect = this[i];
                if (Sect != null && GetContourInd(Sect) == iContourInd)
                    Ret.Add(Sect);
            }
            return Ret;
        }

        // position of the first outline section; the holes are burnt before the outline
        public int GetOutlinePos()
        {
            for (int i = 0; i < Count; i++)
            {
                CBurnSection    Sect = this[i];
                if (Sect != null && GetContourInd(Sect) == -1)
                    return i;
            }
            return Count;
        }

        // the geometry or the hints have changed
        public void Invalidate()
        {
            for (int i = 0; i < Count; i++)
            {
                CBurnSection    Sect = this[i];
                if (Sect != null)
                    Sect.Invalidate();
            }
            UpdateSections();
        }

        // Numbers the sections of each contour and refreshes Label and Direction of every row.
        // The sections of a contour are numbered along the contour, not in burn order, so a label
        // stays with its section when the burn order is changed:
        // m_iContSectKey = index of the start link in the link list of the top contour,
        // m_iContSectInd = rank of the section among the sections of its contour by that key.
        public void UpdateSections()
        {
            int                 i, j;
            int                 iCount = Count;
            List<CBurnSection>  Sects = new List<CBurnSection>(iCount);

            for (i = 0; i < iCount; i++)
            {
                CBurnSection    Sect = this[i];
                Sects.Add(Sect);
                if (Sect != null)
                    Sect.m_iContSectKey = GetSectionKey(Sect);
            }
            for (i = 0; i < iCount; i++)
            {
                CBurnSection    Sect = Sects[i];
                if (Sect == null)
                    continue;
                int             iCont = GetContourInd(Sect);
                int             iRank = 0;
                for (j = 0; j < iCount; j++)
                {
                    CBurnSection    Other = Sects[j];
                    if (j == i || Other == null || GetContourInd(Other) != iCont)
                        continue;
                    if (Other.m_iContSectKey < Sect.m_iContSectKey || (Other.m_iContSectKey == Sect.m_iContSectKey && j < i))
                        iRank++;
                }
                Sect.m_iContSectInd = iRank;
            }
            for (i = 0; i < iCount; i++)
            {
                DataRow         R = m_Sections.Rows[i];
                CBurnSection    Sect = Sects[i];
                string          sLabel = GetLabel(Sect);
                int             iDir = GetDirection(Sect);
                if (!Object.Equals(R[LabelCol], sLabel))
                    R[LabelCol] = sLabel;
                if (!Object.Equals(R[DirectionCol], iDir))
                    R[DirectionCol] = iDir;
            }
        }

        private static bool HasTopPt(CBurnSection Sect)
        {
            return Sect.m_StartLink != null && Sect.m_StartLink.m_TopPt != null;
        }

        private static int GetContourInd(CBurnSection Sect)
        {
            if (!HasTopPt(Sect))
                return int.MinValue;
            return Sect.m_StartLink.m_TopPt.m_iContourInd;
        }

        private int GetSectionKey(CBurnSection Sect)
        {
            if (!HasTopPt(Sect))
                return -1;
            CCustom2DContour    TopC = m_Parent.m_TopProfile.GetContourByID(GetContourInd(Sect));
            if (TopC == null || TopC.m_MPtLinks == null)
                return -1;
            return TopC.m_MPtLinks.IndexOf(Sect.m_StartLink);
        }

        private static string GetLabel(CBurnSection Sect)
        {
            if (Sect == null || !HasTopPt(Sect))
                return "";
            return Sect.GenLabel();
        }

        private int GetDirection(CBurnSection Sect)
        {
            if (Sect == null || !HasTopPt(Sect) || Sect.m_EndLink == null)
                return (int)ELoopOrientation.Error;
            if (m_Parent.m_TopProfile.GetContourByID(GetContourInd(Sect)) == null)
                return (int)ELoopOrientation.Error;
            return (int)Sect.BurnDirection;
        }
    }
}
