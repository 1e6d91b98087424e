/*
 * A segment that shrinks to a single point. StartPt and EndPt return the same C2DPoint instance,
 * so moving, scaling or rotating it shifts both ends at once, and Reverse has nothing to swap.
 * Length, t parameter and bounds all collapse to that point. The copy constructor, Duplicate and
 * GetLinearApproximation each give the copy its own point.
 */
using System;
using System.Collections.Generic;
using GalnoNix;
using System.Windows;

namespace Geometry
{
    //seg move to - zero length placeholder in a single point ("fat" match points), start == end
    class C2DMoveToSegment : C2DSegment
    {
        public C2DPoint m_Pt=null;
        public C2DMoveToSegment()
        {
            m_eSegType=SegmentType.MoveTo;
            m_Pt=new C2DPoint();
        }
        public C2DMoveToSegment(C2DMoveToSegment Seg)
        {
            m_eSegType=Seg.m_eSegType;
            m_Pt=new C2DPoint(Seg.m_Pt);
        }
        public C2DMoveToSegment(Double dX, Double dY)
        {
            m_eSegType=SegmentType.MoveTo;
            m_Pt=new C2DPoint(dX, dY);
        }
        public override C2DSegment Duplicate()
        {
            return new C2DMoveToSegment(this);
        }
        public override void Scale(double dK)
        {
            m_Pt.Scale(dK);
        }
        public override void Move(double dX, double dY)
        {
            m_Pt.Offset(dX, dY);
        }
        public override void Rotate(C2DPoint ptOrigin, double dAngle)
        {
            m_Pt.Rotate(ptOrigin, dAngle);
        }
        public override void Reverse()
        {
        }
        public override C2DPoint StartPt
        {
            // Returns the live point, not a copy, so writing through StartPt also changes EndPt.
            get{return m_Pt;}
        }
        public override C2DPoint EndPt
        {
            get{return m_Pt;}
        }
        public override Double Length
        {
            get{return 0.0;}
        }
        public override Rect BoundRect
        {
            get{return new Rect(m_Pt.dX, m_Pt.dY, 0, 0);}
        }
        public override Double GetDist(C2DPoint Pt)
        {
            return m_Pt.Distance(Pt);
        }
        //the file format knows no move to: stored as a line of zero length
        public override CDataSezPrvku ToDataSezPrvku()
        {
            CDataSezPrvku R=new CDataSezPrvku();
            R.xr=m_Pt.dX;
            R.yr=m_Pt.dY;
            // wr[4] = 0 is the kind code that To2DSegment turns back into a line segment.
            R.wr[4]=0;
            return R;
        }
        public override double GetTParamForPoint(C2DPoint Pt)
        {
            return 0;
        }
        public override C2DPoint GetPointForTParam(double dT)
        {
            // Every value of dT gives a copy of the single point.
            return new C2DPoint(m_Pt);
        }
        public override void GetLinearApproximation(List<C2DSegment> Approx)
        {
            Approx.Add(new C2DMoveToSegment(this));
        }
        //degenerate edge: its only point
        public override bool DrawWireModel(bool bFirstPt, bool bLastPt)
        {
            if (bFirstPt || bLastPt)
                OpenGL.OGL.glVertex3f(m_Pt.fX, m_Pt.fY, 0);
            // Returning false tells a caller that chains this flag, as DrawOrthoModel does, that
            // the strip has begun, so the next segment is no longer treated as first.
            return false;
        }
    }
}
