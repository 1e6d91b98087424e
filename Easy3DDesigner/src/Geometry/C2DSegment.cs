/*
 * Defines the segment hierarchy. C2DSegment carries a type tag and neutral defaults (zero points,
 * zero length, empty bounds, maximal distance), and subclasses override what they support.
 * C2DLineSegment stores a start point and an offset, derives its end point and length through
 * UpdateInternals, and adds projection, distance and intersection math. C2DEmptySegment acts as a
 * terminator: in drawing it breaks the OpenGL line strip, and C2DContour.Save ends its records
 * with one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalnoNix;
using System.Windows;

namespace Geometry
{
    //segment
    public class C2DSegment
    {
        public enum SegmentType
        {
            Unknown=0,  //neznamo-chyba
            Empty,      //konec, koncova znacka
            MoveTo,     //pohyb bez vysledku bod, zacatek nove smycky/segment u vyplne
            Line,       //usecka
            CircArc,    //kruhovy segment
        };
        public SegmentType m_eSegType;
        public C2DSegment()
        {
            m_eSegType=SegmentType.Unknown;
        }
        public C2DSegment(C2DSegment Seg)
        {
            m_eSegType=Seg.m_eSegType;
        }
        public virtual C2DSegment Duplicate()
        {
            return new C2DSegment(this);
        }
        public virtual void UpdateInternals()
        {
        }
        public virtual void Scale(double dK)
        {
        }
        public virtual void Move(double dX, double dY)
        {
        }
        public virtual void Rotate(C2DPoint ptOrigin, double dAngle)
        {
        }
        public virtual void Reverse()
        {
        }
        /// <summary>
        /// The defaults return fresh zero points, whereas the line's overrides return its live
        /// point objects, so callers changing those points change the segment.
        /// </summary>
        public virtual C2DPoint StartPt
        {
            get{return new C2DPoint(0,0);}
        }
        public virtual C2DPoint EndPt
        {
            get{return new C2DPoint(0,0);}
        }
        public virtual Double Length
        {
            get{return 0.0;}
        }
        public virtual Rect BoundRect
        {
            get{return Rect.Empty;}
        }
        public virtual C2DPoint TangentAt(Double dT)
        {
            return new C2DPoint();
        }
        public virtual Double GetDist(C2DPoint Pt)
        {
            // Double.MaxValue means an untyped segment never wins a nearest-distance comparison.
            return Double.MaxValue;
        }

        public virtual CDataSezPrvku ToDataSezPrvku()
        {
            CDataSezPrvku R=new CDataSezPrvku();
            R.wr[4]=1e30;
            return R;
        }
        public virtual double GetTParamForPoint(C2DPoint Pt)
        {
            return 0;
        }
        public virtual C2DPoint GetPointForTParam(double dT)
        {
            return new C2DPoint();
        }
        public virtual void GetLinearApproximation(List<C2DSegment> Approx)
        {
        }
        /*
        bFirstPt je pravda, kdyz je zacatek loopu, tady by se mel nastavovat barvicky
        bLastPt je pravda, kdyz je konec loopu, tady by se mel psat posledni bod
        netrti==line, psat a koncit s loopem */
        //vraci pravdu, pokud se funkce pouzila atomicky, t.j. se zacatkem a s koncem smycky, jinak nepravdu.
        public virtual bool DrawWireModel(bool bFirstPt, bool bLastPt)
        {
            return false;
        }
    }
    //seg line
    class C2DLineSegment : C2DSegment
    {
        /// <summary>
        /// m_Start and m_EndOfs are the stored geometry. m_End and m_dLen are derived from them and
        /// must be refreshed by UpdateInternals after either one changes.
        /// </summary>
        public C2DPoint m_Start=null;
        public C2DPoint m_EndOfs=null;
        public C2DPoint m_End=null;
        public double m_dLen;
        public C2DLineSegment()
        {
            m_eSegType=SegmentType.Line;
            m_Start=new C2DPoint();
            m_EndOfs=new C2DPoint();
            m_End=new C2DPoint();
            m_dLen=0;
        }
        public C2DLineSegment(C2DLineSegment Seg)
        {
            m_eSegType=Seg.m_eSegType;
            m_Start=new C2DPoint(Seg.m_Start);
            m_EndOfs=new C2DPoint(Seg.m_EndOfs);
            m_End=new C2DPoint(Seg.m_End);
            m_dLen=Seg.m_dLen;
        }
        public C2DLineSegment(Double dXStart, Double dYStart, Double dXEndOfs, Double dYEndOfs)
        {
            m_eSegType=SegmentType.Line;
            m_Start=new C2DPoint(dXStart, dYStart);
            m_EndOfs=new C2DPoint(dXEndOfs, dYEndOfs);
            UpdateInternals();
        }
        public C2DLineSegment(C2DPoint ptStart, C2DPoint ptOfs)
        {
            m_eSegType=SegmentType.Line;
            m_Start=new C2DPoint(ptStart);
            m_EndOfs=new C2DPoint(ptOfs);
            UpdateInternals();
        }
        public override C2DSegment Duplicate()
        {
            return new C2DLineSegment(this);
        }
        public override void UpdateInternals()
        {
            m_End=m_Start+m_EndOfs;
            m_dLen=m_EndOfs.Norm;
        }
        public override void Scale(double dK)
        {
            m_Start.Scale(dK);
            m_EndOfs.Scale(dK);
            m_End=m_Start+m_EndOfs;
            m_dLen=dK*m_dLen;
        }
        public override void Move(double dX, double dY)
        {
            // Both stored end points move by the same amount, so the offset and length stay valid
            // without UpdateInternals.
            m_Start.Offset(dX, dY);
            m_End.Offset(dX, dY);
        }
        public override void Rotate(C2DPoint ptOrigin, double dAngle)
        {
            // The start turns about ptOrigin, the offset only changes direction, and the end is
            // then rebuilt from the two.
            m_Start.Rotate(ptOrigin, dAngle);
            m_EndOfs.Rotate(dAngle);
            UpdateInternals();
        }
        public override void Reverse()
        {
            // The end points are swapped in place through a temporary copy and the offset is
            // negated; the length is unchanged.
            C2DPoint Tmp=new C2DPoint(m_Start);
            m_Start.Assign(m_End);
            m_End.Assign(Tmp);
            m_EndOfs.Invert();
        }
        public override C2DPoint StartPt
        {
            get{return m_Start;}
        }
        public override C2DPoint EndPt
        {
            get{return m_End;}
        }
        public override Double Length
        {
            get{return m_dLen;}
        }
        public override Rect BoundRect
        {
            // The corner takes the smaller coordinates, so a horizontal or vertical line gives a
            // zero height or width.
            get{return new Rect(Math.Min(m_Start.dX, m_End.dX), Math.Min(m_Start.dY, m_End.dY), Math.Abs(m_End.dX-m_Start.dX), Math.Abs(m_End.dY-m_Start.dY));}
        }
        public override C2DPoint TangentAt(Double dT)
        {
            // dT is ignored because a line's direction is the same everywhere along it.
            double len=m_EndOfs.Norm;
            return new C2DPoint(m_EndOfs.dX/len, m_EndOfs.dY/len);
        }
        public override Double GetDist(C2DPoint Pt)
        {
            // The parameter is clamped to the segment. For (0,0)+(4,0) and Pt (6,3), t=1.5, so the
            // distance to the end (4,0) is about 3.61; for Pt (2,3), t=0.5, the foot is (2,0) and
            // the distance is 3.
            double dParam=GetTParamForPoint(Pt);
            if (dParam<=0) return m_Start.Distance(Pt);
            if (dParam>=1) return m_End.Distance(Pt);
            return Pt.Distance(GetPointForTParam(dParam));
       }


        public override CDataSezPrvku ToDataSezPrvku()
        {
            CDataSezPrvku R=new CDataSezPrvku();
            // The record holds the start point and the offset, not the end point.
            R.xr=m_Start.dX;
            R.yr=m_Start.dY;
            R.wr[0]=m_EndOfs.dX;
            R.wr[1]=m_EndOfs.dY;
            R.wr[4]=0;
            return R;
        }
        public override double GetTParamForPoint(C2DPoint Pt)
        {
            C2DPoint Dif=Pt-m_Start;
            // Projects Pt onto the line as a fraction of the offset: 0 at the start, 1 at the end,
            // and outside that range beyond the ends.
            return (Dif.dX*m_EndOfs.dX+Dif.dY*m_EndOfs.dY)/(m_EndOfs.dX*m_EndOfs.dX+m_EndOfs.dY*m_EndOfs.dY);
        }
        public override C2DPoint GetPointForTParam(double dT)
        {
            return m_Start+dT*m_EndOfs;
        }
        public override void GetLinearApproximation(List<C2DSegment> Approx)
        {
            Approx.Add(new C2DLineSegment(this));
        }
        public C2DPoint SolveLineIntersection(C2DLineSegment L2)
        {
            double d=m_EndOfs.dX*L2.m_EndOfs.dY-m_EndOfs.dY*L2.m_EndOfs.dX;
            // A cross product near zero means the lines are parallel or collinear, and then null
            // is returned.
            if (Math.Abs(d)<Geometry.ZeroEps) return null;
            double d1=L2.m_EndOfs.dX*(m_Start.dY-L2.m_Start.dY)-L2.m_EndOfs.dY*(m_Start.dX-L2.m_Start.dX);
            // Treats both segments as infinite lines. For (0,0)+(2,0) and (1,-1)+(0,2), d=4 and
            // d1=2, so t=0.5 and the point is (1,0).
            double t=d1/d;
            return m_Start+t*m_EndOfs;
        }
        public Boolean IsIntersecting(C2DLineSegment L2, out double dT, out double dT2)
        {
            double d=m_EndOfs.dX*L2.m_EndOfs.dY-m_EndOfs.dY*L2.m_EndOfs.dX;
            if (Math.Abs(d)<Geometry.ZeroEps) 
            {
                dT=Double.NaN;
                dT2=Double.NaN;
                return false;
            }
            double d1=L2.m_EndOfs.dX*(m_Start.dY-L2.m_Start.dY)-L2.m_EndOfs.dY*(m_Start.dX-L2.m_Start.dX);
            dT=d1/d;
            C2DPoint Ptn=m_Start+dT*m_EndOfs;
            // The second parameter comes from projecting the found point onto L2.
            dT2=L2.GetTParamForPoint(Ptn);
            // Both parameters must lie within their segments, with ZeroEps slack below 0 and a
            // fixed slack of 0.00001 above 1.
            return (dT>=-Geometry.ZeroEps && dT<=1.00001 && dT2>=-Geometry.ZeroEps && dT2<=1.00001);
        }
        public override bool DrawWireModel(bool bFirstPt, bool bLastPt)
        {
            // The start vertex is emitted only when a strip begins; returning false tells the
            // contour that the next segment continues this strip from here.
            if (bFirstPt)
                OpenGL.OGL.glVertex3f(m_Start.fX, m_Start.fY, 0);
            if (bLastPt)
                OpenGL.OGL.glVertex3f(m_End.fX, m_End.fY, 0);
            return false;
        }
    }
    class C2DEmptySegment : C2DSegment
    {
        public C2DEmptySegment()
        {
            m_eSegType=SegmentType.Empty;
        }
        public C2DEmptySegment(C2DSegment Seg)
        {
            m_eSegType=Seg.m_eSegType;
        }
        public override C2DSegment Duplicate()
        {
            return new C2DEmptySegment(this);
        }
        public override bool DrawWireModel(bool bFirstPt, bool bLastPt)
        {
            // Ends the current strip and opens a new one, and returning true makes the next
            // segment emit its start point.
            OpenGL.OGL.glEnd();
            OpenGL.OGL.glBegin(OpenGL.OGL.GL_LINE_STRIP);
            return true;
        }
    }
}
