/*
 * Holds a 2D contour as an ordered list of segments and caches its winding orientation and total
 * length. UpdateInternals recomputes both caches, and the constructors that take segments or
 * points call it. Orientation comes from flattening arcs into lines in a temporary contour and
 * taking the sign of a cross product at the leftmost start point, while RevertPathOrder negates
 * the cached value instead of re-evaluating it. Move and Rotate forward to each segment, and Load
 * and Save stream segments as records closed by an empty-segment record. The static helpers split
 * or flatten single segments, and DrawWireModel emits the segments as OpenGL line strips.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using GalnoNix;

namespace Geometry
{
    //kontura
    public class C2DContour
    {
        public List<C2DSegment> m_Segs;
        public ELoopOrientation m_eOrientation;
        /// <summary>
        /// Double.MinValue marks a length not yet computed; EvalLength overwrites it.
        /// </summary>
        public double m_dLen;
        public C2DContour()
        {
            m_Segs = new List<C2DSegment>();
            m_eOrientation = ELoopOrientation.Unknown;
            m_dLen=Double.MinValue;
        }
        /// <summary>
        /// Deep copy: each segment is duplicated, so moving or reversing the copy leaves C
        /// untouched. The cached orientation and length are taken over without being re-evaluated.
        /// </summary>
        public C2DContour(C2DContour C)
        {
            m_Segs=new List<C2DSegment>();
            m_eOrientation=C.m_eOrientation;
            m_dLen=C.m_dLen;
            foreach (C2DSegment Seg in C.m_Segs)
            {
                m_Segs.Add(Seg.Duplicate());
            }
        }
        public C2DContour(List<C2DSegment> Segs)
        {
            m_eOrientation = ELoopOrientation.Unknown;
            m_dLen = Double.MinValue;
            // The caller's list is kept rather than copied, so later changes to that list also
            // change this contour.
            m_Segs=Segs;
            UpdateInternals();
        }
        public ELoopOrientation Orientation
        {
            get
            {
                // Unknown means not yet evaluated; EvalOrientation also stores its result, so
                // later reads use the cache.
                if (m_eOrientation==ELoopOrientation.Unknown)
                    return EvalOrientation();
                return m_eOrientation;
            }
        }
        public C2DContour(List<C2DPoint> Pts)
        {
            m_Segs=new List<C2DSegment>();
            m_eOrientation=ELoopOrientation.Unknown;
            m_dLen=Double.MinValue;
            // N points give N-1 lines joined end to start, with no closing line. For example,
            // (0,0),(1,0),(1,1) yield two lines, and UpdateInternals then finds Error orientation
            // because there are fewer than three segments.
            if (Pts.Count>=2)
            {
                for (int i=1; i<Pts.Count; i++)
                {
                    m_Segs.Add(new C2DLineSegment(Pts[i-1], Pts[i]-Pts[i-1]));
                }
            }
            UpdateInternals();
        }
        public virtual void Clear()
        {
            m_Segs.Clear();
            // With no segments left, orientation becomes Error and length 0.
            UpdateInternals();
        }
        public Boolean IsEmpty()
        {
            return m_Segs.Count<=0;
        }
        public void UpdateInternals()
        {
            EvalOrientation();
            EvalLength();
        }
        public virtual void Invalidate()
        {
            // Only the orientation is reset; the cached length stays as it was.
            m_eOrientation=ELoopOrientation.Unknown;
        }
        public ELoopOrientation EvalOrientation()
        {
            // The temporary contour holds lines only. Lines are added by reference, arcs as their
            // linear approximations, and other segment types are skipped.
            C2DContour Cont=new C2DContour();
            foreach (C2DSegment Seg in m_Segs)
            {
                if (Seg.m_eSegType==C2DSegment.SegmentType.Line)
                    Cont.m_Segs.Add(Seg);
                if (Seg.m_eSegType==C2DSegment.SegmentType.CircArc)
                {
                    C2DCircArcSegment ASeg=Seg as C2DCircArcSegment;
                    // An arc with no allowed deviation set gets 0.1 before approximation, which
                    // changes the arc itself; otherwise its approximation is rebuilt with its
                    // present setting.
                    if (ASeg.m_dMaxDelta==0)
                        ASeg.SetAllowedDelta(0.1);
                    else
                        ASeg.ApproximateArc();
                    ASeg.GetLinearApproximation(Cont.m_Segs);
                }
            }
            m_eOrientation=Cont.GetClosedCurveOrientation();
            return m_eOrientation;
        }
        public double EvalLength()
        {
            m_dLen=0;
            foreach (C2DSegment Seg in m_Segs)
            {
                // Base segments report 0, so only typed segments add to the sum.
                m_dLen+=Seg.Length;                
            }
            return m_dLen;
        }
        public void Move(C2DPoint ptOffset)
        {
            // Translation changes neither length nor winding, so both caches are kept; the same
            // holds for Rotate.
            foreach (C2DSegment Seg in m_Segs)
            {
                Seg.Move(ptOffset.dX, ptOffset.dY);
            }
        }
        public void Rotate(C2DPoint ptOrig, double dRotAngle)
        {
            foreach (C2DSegment Seg in m_Segs)
            {
                Seg.Rotate(ptOrig, dRotAngle);
            }
        }
        public Rect GetBoundRect()
        {
            if (m_Segs.Count>0)
            {
                // Starts from a copy of the first segment's rectangle and unions the rest into it;
                // an empty contour gives Rect.Empty.
                Rect r=m_Segs[0].BoundRect;
                Rect Ret=new Rect(r.X, m_Segs[0].BoundRect.Y, m_Segs[0].BoundRect.Width, m_Segs[0].BoundRect.Height);
                for (int i=1; i<m_Segs.Count; i++)
                {
                    Ret.Union(m_Segs[i].BoundRect);
                }
                return Ret;
            } else
                return Rect.Empty;
        }
        //test zda smycka je v pravotocive, ci levotocive orientaci
        public ELoopOrientation GetClosedCurveOrientation()
        {
            // Fewer than three segments cannot enclose an area.
            if (m_Segs.Count<3)
                return ELoopOrientation.Error; //error, ultra geometrie
            //najdi bod leve nahore
            C2DPoint Pt=new C2DPoint(Double.MaxValue, Double.MaxValue);
            int iMinInd=-1;
            // Picks the start point with the smallest X, breaking ties by the smaller Y. On a
            // simple loop such an extreme vertex is convex, so the turn there gives the winding of
            // the whole loop.
            for (int i=0; i<m_Segs.Count; i++)
            {
                C2DSegment Seg=m_Segs[i];
                if (Seg.StartPt.dX<=Pt.dX)
                {
                    if (!(Seg.StartPt.dX==Pt.dX && Seg.StartPt.dY>=Pt.dY))
                    {
                        Pt.Assign(Seg.StartPt);
                        iMinInd=i;
                    }
                }
            }

            double val=0;
            int ind=iMinInd;
            while (val==0)
            {
                int ip=ind-1;
                if (ip<0) ip=m_Segs.Count-1;
                int inx=ind+1;
                if (inx>=m_Segs.Count) inx=0;
                C2DPoint P1=m_Segs[ip].StartPt;
                C2DPoint P2=m_Segs[ind].StartPt;
                C2DPoint P3=m_Segs[inx].StartPt;
                // Cross product of (P2-P1) and (P3-P1). For the square (0,0),(1,0),(1,1),(0,1),
                // the chosen vertex is (0,0) with P1=(0,1) and P3=(1,0), giving 0*(-1)-1*(-1)=1.
                val = (P2.dX-P1.dX)*(P3.dY-P1.dY)-(P3.dX-P1.dX)*(P2.dY-P1.dY);
                if (val!=0)
                {
                    // Math.Sign gives 1 or -1, which is cast straight to the enum; RevertPathOrder
                    // relies on the same values by negating them.
                    return (ELoopOrientation)(Math.Sign(val));
                }
                // Collinear points give 0, so the next vertex is tried, wrapping around. Coming
                // back to the first vertex means every triple was collinear.
                ++ind;
                if (ind>=m_Segs.Count) ind=0;
                if (iMinInd==ind) break;
            }
            return ELoopOrientation.Error;//error, ultra geometrie, nebo cokoliv divneho.
        }
        public void RevertPathOrder()
        {
            int i;
            List<C2DSegment> Segs=new List<C2DSegment>();
            // Segments are reversed in place and reused, so anything else holding them also sees
            // the reversed direction.
            for (i=m_Segs.Count-1; i>=0; i--)
            {
                m_Segs[i].Reverse();
                Segs.Add(m_Segs[i]);
            }
            m_Segs=Segs;
            // Reversing the traversal flips the winding, so a known orientation is negated;
            // Unknown and Error are left as they are.
            if (m_eOrientation==ELoopOrientation.CCWise ||m_eOrientation==ELoopOrientation.CWise)
                m_eOrientation=(ELoopOrientation)(-1*((int)m_eOrientation));
        }
        public C2DSegment GetNearestSeg(C2DPoint Pt, out int iSegInd, out double dDist)
        {
            iSegInd=-1;
            dDist=Double.MaxValue;
            double dCurrDist;
            C2DSegment NearestSeg=null;
            for (int i=0; i<m_Segs.Count; i++)
            {
                dCurrDist=m_Segs[i].GetDist(Pt);
                // The strict comparison keeps the first of equal distances, and base segments
                // returning Double.MaxValue are never picked. An empty contour returns null, -1
                // and Double.MaxValue.
                if (dCurrDist<dDist)
                {
                    dDist=dCurrDist;
                    NearestSeg=m_Segs[i];
                    iSegInd=i;
                }
            }
            return NearestSeg;
        }

        public EWRRResult Load(BinaryReader R)
        {
            EWRRResult eRes=EWRRResult.GenericError;
            CDataSezPrvku D=new CDataSezPrvku();
            // Existing segments are dropped first, and segments read before a failing record
            // remain in the contour.
            Clear();
            do
            {
                eRes=D.Read(R);
                if (eRes==EWRRResult.OK)
                {
                    C2DSegment Seg=D.To2DSegment();
                    // The first record converting to an Empty or Unknown segment ends the contour
                    // and OK is returned. EOF also ends the loop and is returned as EOF.
                    if (Seg.m_eSegType!=C2DSegment.SegmentType.Empty && Seg.m_eSegType!=C2DSegment.SegmentType.Unknown) //konci primitiva
                        m_Segs.Add(Seg);
                    else
                        break;
                } else
                {
                    if (eRes==EWRRResult.EOF) break; //konec
                    else return eRes; //chyba
                }
            } while (eRes==EWRRResult.OK);
            return eRes;
        }
        public EWRRResult Save(BinaryWriter W)
        {
            foreach (C2DSegment Seg in m_Segs)
            {
                Seg.ToDataSezPrvku().Write(W);
            }
            // A trailing record from an empty segment closes the list, and it is written even when
            // the contour has no segments.
            C2DSegment S=new C2DEmptySegment();
            S.ToDataSezPrvku().Write(W);
            return EWRRResult.OK;
        }


        //aprox, rekonstrukce
        public void Approximate(double dMaxDelta)
        {
            // Only arcs take the deviation; other segment types are left as they are.
            foreach (C2DSegment Seg in m_Segs)
            {
                if (Seg is C2DCircArcSegment)
                    (Seg as C2DCircArcSegment).SetAllowedDelta(dMaxDelta);
            }
        }
        public static int GetApproximationSubsegCount(C2DSegment Seg, double dDelta)
        {
            if (Seg.m_eSegType==C2DSegment.SegmentType.CircArc)
                return (Seg as C2DCircArcSegment).GetApproxSubsegCount(dDelta);
            return 1;
        }
        public static void ApproximateSegmentDivN(C2DSegment Seg, int iN, List<C2DSegment> Approx)
        {
            // MoveTo is appended iN times as the same object, giving iN entries like the other
            // types.
            if (Seg.m_eSegType==C2DSegment.SegmentType.MoveTo)
            {
                for (int i=0; i<iN; i++)
                {
                    Approx.Add(Seg);
                }
            }
            if (Seg.m_eSegType==C2DSegment.SegmentType.Line)
            {
                C2DLineSegment Seg2=Seg as C2DLineSegment;
                // Equal pieces: a line from (0,0) with offset (4,2) and iN=2 gives (0,0)+(2,1) and
                // (2,1)+(2,1). With iN=0 nothing is added.
                double dX=Seg2.m_EndOfs.dX/iN;
                double dY=Seg2.m_EndOfs.dY/iN;
                for (int i=0; i<iN; i++)
                {
                    C2DLineSegment SegS=new C2DLineSegment(Seg2.m_Start.dX+i*dX, Seg2.m_Start.dY+i*dY, dX, dY);
                    Approx.Add(SegS);
                }
            }
            if (Seg.m_eSegType==C2DSegment.SegmentType.CircArc)
            {
                C2DCircArcSegment Seg3=Seg as C2DCircArcSegment;
                Seg3.ApproximateArc(iN);
                Seg3.GetLinearApproximation(Approx);
            }
        }
        public static void ApproximateSegment(C2DSegment Seg, double dMaxDelta, List<C2DSegment> Approx)
        {
            if (Seg.m_eSegType==C2DSegment.SegmentType.Line)
            {
                // A line is added as the same object, not a copy. Arcs are flattened with
                // dMaxDelta, which also changes the arc's own setting, and other types add
                // nothing.
                Approx.Add(Seg);
            }
            if (Seg.m_eSegType==C2DSegment.SegmentType.CircArc)
            {
                C2DCircArcSegment Seg3=Seg as C2DCircArcSegment;
                Seg3.SetAllowedDelta(dMaxDelta);
                Seg3.GetLinearApproximation(Approx);
            }
        }
        //rozseka segment v bode Pt
        public static void SplitSegment(C2DSegment Seg, C2DPoint Pt, out C2DSegment S1, out C2DSegment S2)
        {
            S1=Seg.Duplicate();
            S2=Seg.Duplicate();
            // Pt is not projected onto the line: the line from (0,0) to (4,0) split at (1,0) gives
            // (0,0)+(1,0) and (1,0)+(3,0), while an off-line Pt gives two pieces meeting at Pt.
            if (Seg.m_eSegType==C2DSegment.SegmentType.Line)
            {
                (S1 as C2DLineSegment).m_EndOfs=Pt-Seg.StartPt;
                S1.UpdateInternals();
                (S2 as C2DLineSegment).m_Start=new C2DPoint(Pt);
                (S2 as C2DLineSegment).m_EndOfs=(S2 as C2DLineSegment).m_End-Pt;
                S2.UpdateInternals();
            }
            // Segments of other types come back as two unchanged duplicates.
            if (Seg.m_eSegType==C2DSegment.SegmentType.CircArc)
            {
                (S1 as C2DCircArcSegment).SetEnd(Pt);
                (S2 as C2DCircArcSegment).SetStart(Pt);
            }
        }
        //draw - underlay, not rendering pass
        public void DrawWireModel()
        {
            OpenGL.OGL.glBegin(OpenGL.OGL.GL_LINE_STRIP);
            // bFirst starts true so the first segment emits its start point, and each return value
            // decides whether the next one must emit its start. bLastPt is always true, so every
            // segment emits its end.
            bool bFirst = true;
            foreach (C2DSegment Seg in m_Segs)
			{
                bFirst = Seg.DrawWireModel(bFirst, true);
            }
            OpenGL.OGL.glEnd();
        }
    }
}
