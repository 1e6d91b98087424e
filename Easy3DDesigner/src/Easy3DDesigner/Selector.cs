/*
 * Holds the records that can be chosen for showing edge parameters, together with a cyclic
 * selection index over them. Each CSelectRec pairs a link with a direction, and the direction
 * picks which of the link's two burn hints applies. CSelector.GetSelectedHint applies the same
 * rule to whichever record is currently selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;

namespace Easy3DDesigner
{
    // zaznam v seznamu CSelectListu
    // plati pro jednu cestu vedouci pres jednu lajnu
    public class CSelectRec
    {
        public CMPtLink m_Link;
        public ESectionOri m_eDir;

        public CSelectRec()
        {
            m_Link = null;
            m_eDir = ESectionOri.Unused;
        }
        public CSelectRec(CMPtLink L, ESectionOri eDir)
        {
            m_Link = L;
            m_eDir = eDir;
        }

        /// <summary>
        /// Direct gives the forward hint and Opposite the backward one; Unused or any other
        /// direction gives null. m_Link must be set when the direction is Direct or Opposite.
        /// </summary>
        public CBurnHint Hint
        {
            get
            {
                switch (m_eDir)
                {
                    case ESectionOri.Direct: return m_Link.m_BHFwd;
                    case ESectionOri.Opposite: return m_Link.m_BHBack;
                    default: return null;
                }
            }
        }
    }

    // Pro rozhodnuti jake parametry hran se budou zobrazovat
    public class CSelector
    {
        /// <summary>
        /// Index into m_SelList; -1 means no selection, and any value outside the list makes
        /// SelectedObj return null.
        /// </summary>
        public int m_iSelInd;
        public List<CSelectRec> m_SelList;

        public CSelector()
        {
            m_iSelInd = 0;
            m_SelList = new List<CSelectRec>();
        }

        public void Clear()
        {
            m_SelList.Clear();
            m_iSelInd = 0;
        }

        public void AddSelRec(CSelectRec SR)
        {
            m_SelList.Add(SR);
        }

        public void SelectFirst()
        {
            m_iSelInd = 0;
        }
        public void SelectNone()
        {
            m_iSelInd = -1;
        }
        /// <summary>
        /// Wraps from the last record to the first; on an empty list it stays at 0, which
        /// SelectedObj treats as no selection.
        /// </summary>
        public void SelectNext()
        {
            m_iSelInd++;
            if (m_iSelInd >= m_SelList.Count)
                m_iSelInd = 0;
        }
        /// <summary>
        /// Wraps from the first record to the last; on an empty list it becomes -1.
        /// </summary>
        public void SelectPrev()
        {
            m_iSelInd--;
            if (m_iSelInd < 0)
                m_iSelInd = m_SelList.Count - 1;
        }

        // Returns the burn hint of the selected record by its direction
        // Fwd  -> result->Fwd
        // Back -> result->Back
        public CBurnHint GetSelectedHint()
        {
            if (SelectedObj == null) return null;

            switch (SelectedObj.m_eDir)
            {
                case ESectionOri.Direct: return SelectedObj.m_Link.m_BHFwd; 
                case ESectionOri.Opposite: return SelectedObj.m_Link.m_BHBack;                   
                default: return null;
            }
        }

        public CSelectRec SelectedObj
        {
            get
            {
                if (m_iSelInd >= 0 && m_iSelInd < m_SelList.Count)
                    return m_SelList[m_iSelInd];
                else
                    return null;
            }
        }
    }

}
