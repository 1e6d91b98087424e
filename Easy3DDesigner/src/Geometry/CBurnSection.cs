/*
 * Represents one burn section of a workpiece contour, bounded by two links that each pair a
 * top-profile point with a bottom-profile point. The top and bottom approximation runs between the
 * links, and the hints on links inside the run, are extracted lazily from the parent's contours on
 * first access and cached until Invalidate. Direction is derived from the hints on the two
 * boundary links. It decides whether the runs and hint positions are reversed, and which boundary
 * hints open and close the section. GetHintedApproximations and SaveRays walk the run in the same
 * order, splicing in the start hint, the run hints before their segments, and the end hint.
 */
using System;
using System.Collections.Generic;

using System.Linq;

namespace Geometry
{
    public class CBurnSection
    {
        /// <summary>
        /// Workpiece whose top and bottom profiles hold the contours that the links point into.
        /// </summary>
        public Easy3DDesigner.CEasy3DWpc m_Parent;

        /// <summary>
        /// Bounding links; each joins a top point to a bottom point, carries optional forward and
        /// backward hints, and records the indices of the matching approximation segments.
        /// </summary>
        public CMPtLink m_StartLink;
        public CMPtLink m_EndLink;

        public int m_iContSectKey;
        public int m_iContSectInd;
        /// <summary>
        /// True while the cached runs and run hints are valid; the lazy getters rebuild them when
        /// it is false.
        /// </summary>
        public bool m_bApproxFlag;

        private List<C2DSegment> m_TopApprox;
        private List<C2DSegment> m_BotApprox;

        /// <summary>
        /// Hints inside the run, keyed by the index of the run segment they precede.
        /// </summary>
        private Dictionary<int, Easy3DDesigner.CBurnHint> m_RunHints;

        public List<C2DSegment> TopApprox
        {
            get
            {
                if (!m_bApproxFlag)
                    RetrieveSection();
                return m_TopApprox;
            }

        }
        public List<C2DSegment> BotApprox
        {
            get
            {
                if (!m_bApproxFlag)
                    RetrieveSection();
                return m_BotApprox;
            }
        }

        public Dictionary<int, Easy3DDesigner.CBurnHint> RunHints
        {
            get
            {
                if (!m_bApproxFlag)
                    RetrieveSection();
                return m_RunHints;
            }
        }

        /// <summary>
        /// Read from the hints at both ends. A start hint leaving the start link, or an end hint
        /// entering the end link, means Direct; the reverse roles mean Opposite, and if one hint
        /// answers both tests the later test wins. An agreeing or one-sided answer is used, no
        /// deciding hints default to Direct, and conflicting ends give Invalid.
        /// </summary>
        public ESectionOri Direction
        {
            get
            {
                ESectionOri DirFromStart = ESectionOri.Undetermined;
                ESectionOri DirFromEnd = ESectionOri.Undetermined;

                if (m_StartLink.m_BHFwd != null)
                {
                    if (m_StartLink.m_BHFwd.IsStartHint())
                        DirFromStart = ESectionOri.Direct;
                    if (m_StartLink.m_BHFwd.IsEndHint())
                        DirFromStart = ESectionOri.Opposite;
                }
                if (m_EndLink.m_BHBack != null)
                {
                    if (m_EndLink.m_BHBack.IsEndHint())
                        DirFromEnd = ESectionOri.Direct;
                    if (m_EndLink.m_BHBack.IsStartHint())
                        DirFromEnd = ESectionOri.Opposite;
                }
                if (DirFromStart == DirFromEnd)
                {
                    if (DirFromStart == ESectionOri.Undetermined)
                        return ESectionOri.Direct;
                    else
                        return DirFromStart;
                }
                else
                {
                    if (DirFromStart == ESectionOri.Undetermined)
                        return DirFromEnd;
                    else if (DirFromEnd == ESectionOri.Undetermined)
                        return DirFromStart;
                    else //cross
                        return ESectionOri.Invalid;
                }
            }
        }

        public ELoopOrientation BurnDirection
        {
            get
            {
                // The contour is the one holding the start link's top point.
                CCustom2DContour Contour = m_Parent.m_TopProfile.GetContourByID(m_StartLink.m_TopPt.m_iContourInd);

                switch (Direction)
                {
                    case ESectionOri.Direct:
                        return Contour.Orientation;
                    case ESectionOri.Opposite:
                        // Negation relies on the enum's integer values for the two orientations
                        // being opposite.
                        return (ELoopOrientation)(-1 * (int)Contour.Orientation);
                    default:
                        return ELoopOrientation.Error;
                }
            }
        }

        /// <summary>
        /// Hint that opens the run in burn order: the start link's forward hint when Direct, the
        /// end link's backward hint when Opposite. It is returned only if it terminates a section;
        /// otherwise the result is null.
        /// </summary>
        public Easy3DDesigner.CBurnHint StartHint
        {
            get
            {
                Easy3DDesigner.CBurnHint Terminator;

                switch (Direction)
                {
                    case ESectionOri.Direct:
                        Terminator = m_StartLink.m_BHFwd;
                        break;
                    case ESectionOri.Opposite:
                        Terminator = m_EndLink.m_BHBack;
                        break;
                    default:
                        return null;
                }
                if (Terminator == null)
                    return null;
                if (Terminator.IsSectionTerminator())
                    return Terminator;
                else
                    return null;
            }
        }

        /// <summary>
        /// Mirror of StartHint for the closing end of the run.
        /// </summary>
        public Easy3DDesigner.CBurnHint EndHint
        {
            get
            {
                Easy3DDesigner.CBurnHint Terminator;

                switch (Direction)
                {
                    case ESectionOri.Direct:
                        Terminator = m_EndLink.m_BHBack;
                        break;
                    case ESectionOri.Opposite:
                        Terminator = m_StartLink.m_BHFwd;
                        break;
                    default:
                        return null;
                }
                if (Terminator == null)
                    return null;
                if (Terminator.IsSectionTerminator())
                    return Terminator;
                else
                    return null;
            }
        }

        /// <summary>
        /// Nothing is cached until first access; the links must be assigned before any property or
        /// retrieval is used.
        /// </summary>
        public CBurnSection(Easy3DDesigner.CEasy3DWpc Parent)
        {
            m_Parent = Parent;
            m_bApproxFlag = false;
            m_iContSectKey = -1;
            m_iContSectInd = -1;
            m_TopApprox = new List<C2DSegment>();
            m_BotApprox = new List<C2DSegment>();
            m_RunHints = new Dictionary<int, Easy3DDesigner.CBurnHint>();
        }

        /// <summary>
        /// Drops the cached runs so the next access re-reads them from the parent contours; the run
        /// hints are rebuilt at that point too.
        /// </summary>
        public void Invalidate()
        {
            m_bApproxFlag = false;

            m_TopApprox.Clear();
            m_BotApprox.Clear();
        }

        /// <summary>
        /// Same rule as Direction, but reports Undetermined instead of defaulting to Direct when
        /// neither end carries a deciding hint.
        /// </summary>
        public ESectionOri DetermineTopDir()
        {
            ESectionOri DirFromStart = ESectionOri.Undetermined;
            ESectionOri DirFromEnd = ESectionOri.Undetermined;

            if (m_StartLink.m_BHFwd != null)
            {
                if (m_StartLink.m_BHFwd.IsStartHint())
                    DirFromStart = ESectionOri.Direct;
                if (m_StartLink.m_BHFwd.IsEndHint())
                    DirFromStart = ESectionOri.Opposite;
            }
            if (m_EndLink.m_BHBack != null)
            {
                if (m_EndLink.m_BHBack.IsEndHint())
                    DirFromEnd = ESectionOri.Direct;
                if (m_EndLink.m_BHBack.IsStartHint())
                    DirFromEnd = ESectionOri.Opposite;
            }
            if (DirFromStart == DirFromEnd)
            {
                return DirFromStart;
            }
            else
            {
                if (DirFromStart == ESectionOri.Undetermined)
                    return DirFromEnd;
                else if (DirFromEnd == ESectionOri.Undetermined)
                    return DirFromStart;
                else //cross
                    return ESectionOri.Invalid;
            }
        }

        /// <summary>
        /// True when neither bounding link has a hint in either direction.
        /// </summary>
        public bool IsAutoGenerated()
        {
            if (m_StartLink.m_BHFwd == null && m_StartLink.m_BHBack == null && m_EndLink.m_BHFwd == null && m_EndLink.m_BHBack == null)
                return true;
            return false;
        }

        /// <summary>
        /// Contour index -1 is labelled Outline and other contours are numbered as 1-based holes;
        /// contour 0 with section index 2 gives "Hole 1, section 3".
        /// </summary>
        public string GenLabel()
        {
            string Ret;

            if (m_StartLink.m_TopPt.m_iContourInd == -1)
                Ret = "Outline";
            else
                Ret = string.Format("Hole {0}", m_StartLink.m_TopPt.m_iContourInd + 1);
            Ret += string.Format(", section {0}", m_iContSectInd + 1);
            return Ret;
        }

        /// <summary>
        /// Checks top and bottom point indices separately. Each must lie between the section's ends
        /// inclusive, wrapping when the start index exceeds the end. Equal end indices count as the
        /// whole contour. With start 8 and end 2, indices 9 and 1 are covered but 5 is not. Contour
        /// indices are not compared.
        /// </summary>
        public bool ContainsLink(CMPtLink L)
        {
            bool TopCovered = false;
            bool BotCovered = false;

            if (m_StartLink.m_TopPt.m_iPtInd == m_EndLink.m_TopPt.m_iPtInd)
                TopCovered = true;
            else
            {
                if (m_StartLink.m_TopPt.m_iPtInd < m_EndLink.m_TopPt.m_iPtInd)
                {
                    if (L.m_TopPt.m_iPtInd >= m_StartLink.m_TopPt.m_iPtInd && L.m_TopPt.m_iPtInd <= m_EndLink.m_TopPt.m_iPtInd)
                        TopCovered = true;
                }
                else //Start is closing contour
                {
                    if (L.m_TopPt.m_iPtInd >= m_StartLink.m_TopPt.m_iPtInd || L.m_TopPt.m_iPtInd <= m_EndLink.m_TopPt.m_iPtInd)
                        TopCovered = true;
                }
            }

            if (m_StartLink.m_BotPt.m_iPtInd == m_EndLink.m_BotPt.m_iPtInd)
                BotCovered = true;
            else
            {
                if (m_StartLink.m_BotPt.m_iPtInd < m_EndLink.m_BotPt.m_iPtInd)
                {
                    if (L.m_BotPt.m_iPtInd >= m_StartLink.m_BotPt.m_iPtInd && L.m_BotPt.m_iPtInd <= m_EndLink.m_BotPt.m_iPtInd)
                        BotCovered = true;
                }
                else //Start is closing contour
                {
                    if (L.m_BotPt.m_iPtInd >= m_StartLink.m_BotPt.m_iPtInd || L.m_BotPt.m_iPtInd <= m_EndLink.m_BotPt.m_iPtInd)
                        BotCovered = true;
                }
            }

            return TopCovered && BotCovered;
        }

        /// <summary>
        /// Copies segment references from iStart up to but excluding iEnd, wrapping past the list
        /// end: with Count 6, going from 4 to 1 gives 4, 5, 0. Equal indices take the whole loop
        /// once, starting at iStart.
        /// </summary>
        private void GetSegSeq(List<C2DSegment> Segs, int iStart, int iEnd, List<C2DSegment> OutSegs)
        {
            if (iStart != iEnd)
            {
                while (iStart != iEnd)
                {
                    OutSegs.Add(Segs[iStart]);
                    iStart++;
                    if (iStart >= Segs.Count)
                        iStart = 0;
                }
            }
            else
            {
                do
                {
                    OutSegs.Add(Segs[iStart]);
                    iStart++;
                    if (iStart >= Segs.Count)
                        iStart = 0;
                }
                while (iStart != iEnd);
            }
        }

        /// <summary>
        /// Reads the top run from the start link's top contour and the bottom run from its bottom
        /// contour, using the links' approximation indices; for Opposite, each run is reversed on a
        /// copy. Run hints are gathered only after m_TopApprox is set, because the remapping uses
        /// its count, and the flag is set last.
        /// </summary>
        private void RetrieveSection()
        {
            C2DContour Contour = new C2DContour();
            C2DContour ReversedContour;
            int iStart, iEnd;
            CCustom2DContour ParentContour;

            iStart = m_StartLink.m_iTopApproxInd;
            iEnd = m_EndLink.m_iTopApproxInd;
            ParentContour = m_Parent.m_TopProfile.GetContourByID(m_StartLink.m_TopPt.m_iContourInd);
            GetSegSeq(ParentContour.m_Approx, iStart, iEnd, Contour.m_Segs);

            if (Direction == ESectionOri.Opposite)
            {
                ReversedContour = new C2DContour(Contour);
                ReversedContour.RevertPathOrder();
                m_TopApprox = ReversedContour.m_Segs;
            }
            else
                m_TopApprox = Contour.m_Segs;

            Contour = new C2DContour();
            iStart = m_StartLink.m_iBotApproxInd;
            iEnd = m_EndLink.m_iBotApproxInd;
            ParentContour = m_Parent.m_BotProfile.GetContourByID(m_StartLink.m_BotPt.m_iContourInd);
            GetSegSeq(ParentContour.m_Approx, iStart, iEnd, Contour.m_Segs);

            if (Direction == ESectionOri.Opposite)
            {
                ReversedContour = new C2DContour(Contour);
                ReversedContour.RevertPathOrder();
                m_BotApprox = ReversedContour.m_Segs;
            }
            else
                m_BotApprox = Contour.m_Segs;

            RetrieveRunHints();

            m_bApproxFlag = true;
        }

        /// <summary>
        /// Walks the links strictly between the start and end links in the top contour's link list,
        /// wrapping. It keeps non-terminating forward hints, keyed by their position in the run:
        /// the link's top approximation index minus the start link's, plus the contour's segment
        /// count once the walk wraps. With links at 0, 5, 10 and 15 of 20 segments, start at 15 and
        /// end at 5, the link at 0 gets key 5. Two hints at the same index make Dictionary.Add
        /// throw.
        /// </summary>
        private void RetrieveRunHints()
        {
            CCustom2DContour TopContourOfStart;
            CMPtLink Current;
            int iCurLinkInd, iLastLinkInd;
            int iOutlineAdjust;

            m_RunHints.Clear();
            TopContourOfStart = m_Parent.m_TopProfile.GetContourByID(m_StartLink.m_TopPt.m_iContourInd);
            // Index of the first link after the start link, wrapping to 0.
            iCurLinkInd = TopContourOfStart.m_MPtLinks.IndexOf(m_StartLink) + 1;
            if (iCurLinkInd >= TopContourOfStart.m_MPtLinks.Count)
                iCurLinkInd = 0;
            iLastLinkInd = TopContourOfStart.m_MPtLinks.IndexOf(m_EndLink);
            iOutlineAdjust = -TopContourOfStart.m_MPtLinks[TopContourOfStart.m_MPtLinks.IndexOf(m_StartLink)].m_iTopApproxInd;
            if (iCurLinkInd == 0)   // the start link is the last one: the run goes round the contour's start
                iOutlineAdjust += TopContourOfStart.m_Approx.Count;

            while (iCurLinkInd != iLastLinkInd)
            {
                Current = TopContourOfStart.m_MPtLinks[iCurLinkInd];
                if (Current.m_BHFwd != null && !Current.m_BHFwd.IsSectionTerminator())
                {
                    m_RunHints.Add(Current.m_iTopApproxInd + iOutlineAdjust, Current.m_BHFwd);
                }
                iCurLinkInd++;
                if (iCurLinkInd >= TopContourOfStart.m_MPtLinks.Count)
                {
                    iCurLinkInd = 0;
                    // Passing the end of the link list puts the following segments one contour
                    // length further into the run.
                    iOutlineAdjust += TopContourOfStart.m_Approx.Count;
                }
            }

            // In a reversed run, the point before original segment k becomes the point before
            // segment Count - k: with 10 segments, key 3 becomes 7.
            if (Direction == ESectionOri.Opposite)
            {
                Dictionary<int, Easy3DDesigner.CBurnHint> OldHints = m_RunHints;

                m_RunHints = new Dictionary<int, Easy3DDesigner.CBurnHint>();
                foreach (KeyValuePair<int, Easy3DDesigner.CBurnHint> Pair in OldHints)
                    m_RunHints.Add(this.m_TopApprox.Count - Pair.Key, Pair.Value);
            }
        }

        /// <summary>
        /// Appends to both output lists together, keeping them in step.
        /// </summary>
        private void AddSegments(List<C2DSegment> TopDst, List<C2DSegment> BotDst, List<C2DSegment> TopSrc, List<C2DSegment> BotSrc)
        {
            TopDst.AddRange(TopSrc);
            BotDst.AddRange(BotSrc);
        }

        /// <summary>
        /// Fills matching top and bottom lists in burn order: the start hint's segments, then each
        /// run segment preceded by any hint keyed to its index, then the end hint's segments.
        /// Run-hint segments are reversed on copies when Direction is Opposite.
        /// </summary>
        public void GetHintedApproximations(List<C2DSegment> TopSegs, List<C2DSegment> BotSegs)
        {
            TopSegs.Clear();
            BotSegs.Clear();

            if (!m_bApproxFlag)
                RetrieveSection();
            // Top and bottom runs must pair one to one; if their lengths differ, both output lists
            // stay empty.
            if (m_TopApprox.Count != m_BotApprox.Count)
                return;
            if (StartHint != null)
                AddSegments(TopSegs, BotSegs, StartHint.TopApprox, StartHint.BotApprox);
            for (int iSeg = 0; iSeg < m_TopApprox.Count; iSeg++)
            {
                if (m_RunHints.ContainsKey(iSeg))
                {
                    Easy3DDesigner.CBurnHint Hint = m_RunHints[iSeg];
                    C2DContour BH_TopCont, BH_BotCont;

                    if (Direction == ESectionOri.Opposite)
                    {
                        BH_TopCont = new C2DContour(new C2DContour(Hint.TopApprox));
                        BH_BotCont = new C2DContour(new C2DContour(Hint.BotApprox));
                        BH_TopCont.RevertPathOrder();
                        BH_BotCont.RevertPathOrder();
                    }
                    else
                    {
                        BH_TopCont = new C2DContour(Hint.TopApprox);
                        BH_BotCont = new C2DContour(Hint.BotApprox);
                    }

                    AddSegments(TopSegs, BotSegs, BH_TopCont.m_Segs, BH_BotCont.m_Segs);
                }
                TopSegs.Add(m_TopApprox[iSeg]);
                BotSegs.Add(m_BotApprox[iSeg]);
            }
            if (EndHint != null)
                AddSegments(TopSegs, BotSegs, EndHint.TopApprox, EndHint.BotApprox);
        }

        /// <summary>
        /// Writes one record per top/bottom point pair: each run segment's start points, then the
        /// last segment's end points, so N segments give N + 1 records. Hint rays are written by
        /// the hints themselves, before their segment and at either end. An empty-segment record
        /// closes the stream.
        /// </summary>
        public GalnoNix.EWRRResult SaveRays(System.IO.BinaryWriter W, double dThick)
        {
            GalnoNix.CDataSezPrvku Record = new GalnoNix.CDataSezPrvku();
            C2DSegment Terminator = new C2DEmptySegment();
            C2DSegment TopSeg, BotSeg;

            if (!m_bApproxFlag)
                RetrieveSection();
            if (m_TopApprox.Count != m_BotApprox.Count)
            {
                Terminator.ToDataSezPrvku().Write(W);
                return GalnoNix.EWRRResult.GenericError;
            }
            if (StartHint != null)
                StartHint.SaveRays(W, this.Direction);
            // wr[4] carries dThick in every ray record; Record is reused, so only wr[0..3] change
            // from one write to the next.
            Record.wr[4] = dThick;
            for (int iSeg = 0; iSeg < m_TopApprox.Count; iSeg++)
            {
                if (m_RunHints.ContainsKey(iSeg))
                {
                    m_RunHints[iSeg].SaveRays(W, this.Direction);
                }
                TopSeg = m_TopApprox[iSeg];
                BotSeg = m_BotApprox[iSeg];
                Record.wr[0] = TopSeg.StartPt.dX;
                Record.wr[1] = TopSeg.StartPt.dY;
                // The bottom point is paired with the top point of the segment at the same index.
                Record.wr[2] = BotSeg.StartPt.dX;
                Record.wr[3] = BotSeg.StartPt.dY;
                Record.Write(W);
            }
            // With no segments, no closing pair is written.
            if (m_TopApprox.Count > 0)
            {
                TopSeg = m_TopApprox.Last();
                BotSeg = m_BotApprox.Last();
                Record.wr[0] = TopSeg.EndPt.dX;
                Record.wr[1] = TopSeg.EndPt.dY;
                Record.wr[2] = BotSeg.EndPt.dX;
                Record.wr[3] = BotSeg.EndPt.dY;
                Record.Write(W);
            }
            if (EndHint != null)
                EndHint.SaveRays(W, this.Direction);
            Terminator.ToDataSezPrvku().Write(W);
            return GalnoNix.EWRRResult.OK;
        }
    }
}
