/*
 * Makes two segment sequences comparable piece by piece and turns them into matching line
 * approximations. CSegSeq keeps segments with a parallel list of CParSegInfo records and, after
 * UpdateInternals, the normalized positions where one segment ends and the next begins.
 * MatchSequences merges those positions from both sequences and splits each sequence at the
 * positions only the other has, so both end up with the same segment count. SyncApprox then
 * approximates corresponding segments with equal subsegment counts into two output lists.
 * UpdateInternals must have run on the current content before splitting, since SplitSequencyAt
 * reads m_SplitPoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;

namespace Easy3DDesigner
{
    // dava k dispozici zpetnou informaci o pozici segmentu v parametrech dani krivky
    public class CParSegInfo 
    {
        public int iSegID;
        public double dTStart;
        public double dTEnd;

        public CParSegInfo(int iSegID_, double dTStart_, double dTEnd_)
        {
            iSegID = iSegID_;
            dTStart = dTStart_;
            dTEnd = dTEnd_;
        }
        /// <summary>
        /// Copy constructor; MatchSequences uses it to give each padded duplicate segment its own
        /// record copied from the first one.
        /// </summary>
        public CParSegInfo(CParSegInfo Src)
        {
            iSegID = Src.iSegID;
            dTStart = Src.dTStart;
            dTEnd = Src.dTEnd;
        }
    }

    public class CSegSeq
    {
        public List<C2DSegment> m_Segs;
        public List<CParSegInfo> m_ParSegInfo;
        public double m_dSeqLen;
        /// <summary>
        /// Cumulative length fractions at the boundaries between consecutive segments,
        /// non-decreasing within (0, 1]; n segments give n-1 entries, or none when the total length
        /// is zero.
        /// </summary>
        public List<double> m_SplitPoints;

        public CSegSeq()
        {
            m_Segs = new List<C2DSegment>();
            m_ParSegInfo = new List<CParSegInfo>();
            m_dSeqLen = 0;
            m_SplitPoints = new List<double>();
        }

        /// <summary>
        /// Appends a segment and its info record at the same index of the two lists.
        /// </summary>
        public void Add(C2DSegment Seg, CParSegInfo Info)
        {
            m_Segs.Add(Seg);
            m_ParSegInfo.Add(Info);
        }

        // aktualizuje m_dSeqLen na zaklade obsahu
        public void UpdateInternals()
        {
            double r = 0;
            m_dSeqLen = 0;
            foreach (C2DSegment S in m_Segs)
                m_dSeqLen += S.Length;

            // Example: lengths 2, 3 and 5 give m_dSeqLen 10 and split points 0.2 and 0.5; the
            // final boundary is left out because it is always 1, and a zero total leaves the list
            // empty instead of dividing by zero.
            m_SplitPoints.Clear();
            if (m_dSeqLen > 0)
                for (int i = 0; i < m_Segs.Count - 1; i++)
                {
                    r += m_Segs[i].Length;
                    m_SplitPoints.Add(r / m_dSeqLen);
                }
        }

        // porovna a pokud se delky sekvenci lisi, tak rozdeli segmenty
        // vraci false pokud jsou obe prazdne nebo nematchuje
        public bool MatchSequences(bool bUpdate, CSegSeq Seq2)
        {
            if (bUpdate)
            {
                UpdateInternals();
                Seq2.UpdateInternals();
            }

            if (m_Segs.Count == 0 || Seq2.m_Segs.Count == 0)
                return false;

            if (m_dSeqLen == 0 && Seq2.m_dSeqLen == 0)
                return false;

            // Only Seq2 is degenerate, so the call is repeated with the roles swapped and the
            // zero-length branch below pads Seq2 instead.
            if (Seq2.m_dSeqLen == 0)
                return Seq2.MatchSequences(false, this);

            // A zero-length sequence has no split points, so it is matched by cloning its first
            // segment and info until it has as many segments as the other; nothing is split.
            if (m_dSeqLen == 0)
            {
                while (m_Segs.Count < Seq2.m_Segs.Count)
                {
                    m_Segs.Add(m_Segs[0].Duplicate());
                    m_ParSegInfo.Add(new CParSegInfo(m_ParSegInfo[0]));
                }
                return true;
            }

            // TS2m collects positions present only in Seq2, to be cut into this sequence; TSm2
            // collects those present only here, to be cut into Seq2. Both come out ascending
            // because the two sorted split lists are merged, and positions equal within IsZero are
            // shared and skipped.
            List<double> TS2m = new List<double>();
            List<double> TSm2 = new List<double>();
            int i = 0, j = 0;
            while (i < m_SplitPoints.Count || j < Seq2.m_SplitPoints.Count)
            {
                if (i < m_SplitPoints.Count && j < Seq2.m_SplitPoints.Count)
                {
                    if (Geometry.Geometry.IsZero(m_SplitPoints[i] - Seq2.m_SplitPoints[j]))
                    {
                        i++;
                        j++;
                    }
                    else if (m_SplitPoints[i] < Seq2.m_SplitPoints[j])
                    {
                        TSm2.Add(m_SplitPoints[i]); 
                        i++;
                    }
                    else
                    {
                        TS2m.Add(Seq2.m_SplitPoints[j]);
                        j++;
                    }
                }
                else
                {
                    // One list is exhausted, so the rest of the other goes to its pending list.
                    if (i < m_SplitPoints.Count)
                    {                        
                        TSm2.Add(m_SplitPoints[i]);
                        i++;
                    }
                    if (j < Seq2.m_SplitPoints.Count)
                    {                        
                        TS2m.Add(Seq2.m_SplitPoints[j]);
                        j++;
                    }
                }
            }

            // Example: this sequence splits at 0.2 and 0.5, Seq2 at 0.5 and 0.8; 0.5 is shared,
            // this is cut at 0.8 and Seq2 at 0.2, leaving both with splits 0.2, 0.5, 0.8 and four
            // segments.
            foreach (double T in TS2m)
            {
                SplitSequencyAt(T);
            }
            foreach (double T in TSm2)
            {
                Seq2.SplitSequencyAt(T);
            }            
            
            return m_Segs.Count == Seq2.m_Segs.Count;
        }
     
        // splits a segment in sequence at parameter dT
        public bool SplitSequencyAt(double dT)
        {
            // Finds the segment holding dT: the first split point greater than dT marks its end,
            // and if there is none dT lies in the last segment.
            int iStart = m_SplitPoints.Count;
            int i;

            for ( i = 0; i < m_SplitPoints.Count; i++)
            {
                if (dT < m_SplitPoints[i])
                {
                    iStart = i;
                    break;
                }
            }
            double dTBegin;
            if (iStart > 0)
                dTBegin = m_SplitPoints[iStart - 1];
            else
                dTBegin = 0;

            double dTEnd;
            if (iStart < m_SplitPoints.Count)
                dTEnd = m_SplitPoints[iStart];
            else
                dTEnd = 1.0;

            // Example: split points 0.2 and 0.5 with dT 0.3 select segment 1, whose range is 0.2
            // to 0.5, giving a local parameter of (0.3 - 0.2) / 0.3 = 1/3.
            double dT2 = (dT - dTBegin) / (dTEnd - dTBegin); // transfer T do lokalniho intervalu
            
            C2DPoint P;
            C2DSegment Seg1, Seg2;
            P = m_Segs[iStart].GetPointForTParam(dT2);
            C2DContour.SplitSegment(m_Segs[iStart], P, out Seg1, out Seg2);
            // The segment is replaced by its two halves in order, and dT is inserted at iStart so
            // m_SplitPoints stays ascending and one entry shorter than m_Segs.
            m_Segs.RemoveAt(iStart);
            m_Segs.Insert(iStart, Seg2);
            m_Segs.Insert(iStart, Seg1);
            m_SplitPoints.Insert(iStart, dT);

            return true;
        }

        /// <summary>
        /// Appends each segment's approximation to L with no pairing against another sequence.
        /// </summary>
        private void Approximate(double dMaxDelta, List<C2DSegment> L)
        {
            foreach (C2DSegment Seg in m_Segs)
                C2DContour.ApproximateSegment(Seg, dMaxDelta, L);
        }

        public static void SyncSegmentApprox(C2DSegment Seg1, C2DSegment Seg2, double dMaxDelta, List<C2DSegment> L1, List<C2DSegment> L2)
        {
            int c;

            int iL1 = C2DContour.GetApproximationSubsegCount(Seg1, dMaxDelta);
            int iL2 = C2DContour.GetApproximationSubsegCount(Seg2, dMaxDelta);
            // Both segments get the same count c, the larger of the counts each needs alone, so L1
            // and L2 grow by the same number of pieces and the i-th pieces correspond.
            c = Math.Max(iL1, iL2);

            if (Seg1.m_eSegType == C2DSegment.SegmentType.Line && Seg2.m_eSegType == C2DSegment.SegmentType.Line)
            {
                double dA1, dA2;
                dA1 = (Seg1 as C2DLineSegment).m_EndOfs.Angle;
                dA2 = (Seg2 as C2DLineSegment).m_EndOfs.Angle;
                // For two lines pointing in different directions, c is raised until the length of
                // the difference of their end offsets divided by c is at most dMaxDelta; for
                // example, a difference of length 2.5 with dMaxDelta 1 needs ceil(2.5) = 3.
                if (!Geometry.Geometry.IsZero(dA1 - dA2))
                {
                    int cr;
                    C2DPoint DiffP = (Seg2 as C2DLineSegment).m_EndOfs - (Seg1 as C2DLineSegment).m_EndOfs;
                    double dDiff = DiffP.Norm;

                    cr = Convert.ToInt32(Math.Ceiling(dDiff / dMaxDelta));
                    c = Math.Max(c, cr);
                }
            }

            C2DContour.ApproximateSegmentDivN(Seg1, c, L1);
            C2DContour.ApproximateSegmentDivN(Seg2, c, L2);
        }

        /// <summary>
        /// With equal counts, as after a successful MatchSequences, segments are approximated
        /// pairwise; otherwise each sequence is approximated on its own, and false tells the caller
        /// that L1 and L2 need not correspond.
        /// </summary>
        public bool SyncApprox(CSegSeq Seq2, double dMaxDelta, List<C2DSegment> L1, List<C2DSegment> L2)
        {           
            if (m_Segs.Count == Seq2.m_Segs.Count)
            {
                for (int i = 0; i < m_Segs.Count; i++)
                    SyncSegmentApprox(m_Segs[i], Seq2.m_Segs[i], dMaxDelta, L1, L2);

                return true;
            }
            else
            {
                Approximate(dMaxDelta, L1);
                Seq2.Approximate(dMaxDelta, L2);

                return false;
            }
        }

    }
}
