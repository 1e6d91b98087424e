/*
 * Snaps a cursor point onto a segment and snaps a direction vector to fixed angle steps, both
 * within a tolerance of SNAP_LIMIT times dScale. Snap starts from the segment point for Pt's own
 * parameter and replaces it with the nearest candidate inside the tolerance: segment ends, equal
 * divisions of the segment, or angle steps on an arc. The three public fields configure both
 * methods and are read on every call, so changing them takes effect on the next snap.
 */
using System;
using Geometry;

namespace Easy3DDesigner
{
    public class CSnapPointHandler
    {
        public const double SNAP_LIMIT=10; //v pixelech
        //predvolene nastaveni
        public Boolean m_bSnapSegEnds;
        /// <summary>
        /// Number of equal parts the segment is split into; 4 gives candidates at t = 0, 0.25, 0.5,
        /// 0.75 and 1, and zero or less turns division snapping off.
        /// </summary>
        public int m_iSnapRelPos;
        /// <summary>
        /// Number of equal angle steps over a full turn; zero or less, such as the default -8,
        /// skips angle snapping in both Snap and SnapAngle.
        /// </summary>
        public int m_iAngleSnap;
        public CSnapPointHandler()
        {
            m_bSnapSegEnds=true;
            m_iSnapRelPos=4;
            m_iAngleSnap=-8;
        }
        //snap na polohu
        public Geometry.CMatchPoint Snap(Geometry.C2DPoint Pt, Geometry.C2DSegment Seg, double dScale, Geometry.CMatchPoint PrevSnap)
        {
            double t=Seg.GetTParamForPoint(Pt);
            Geometry.C2DPoint Ptn=Seg.GetPointForTParam(t);
            double t_out=t;
            // A candidate replaces the current one only if it is strictly closer, so the nearest
            // point within tolerance wins and the earlier one wins a tie.
            double minnDist=Double.MaxValue;
            double d;
            if (m_bSnapSegEnds && m_iSnapRelPos<0)
            {
                d=Seg.StartPt.Distance(Pt);
                if (d<=SNAP_LIMIT*dScale && d<minnDist)
                {
                    minnDist=d;
                    Ptn=new Geometry.C2DPoint(Seg.StartPt);
                    t_out=0;
                }
                d=Seg.EndPt.Distance(Pt);
                if (d<=SNAP_LIMIT*dScale && d<minnDist)
                {
                    minnDist=d;
                    Ptn=new Geometry.C2DPoint(Seg.EndPt);
                    t_out=1;
                }
            }
            if (m_iSnapRelPos>0)
            {
                double tt=1.0/m_iSnapRelPos;
                for (int i=0; i<=m_iSnapRelPos; i++)
                {
                    Geometry.C2DPoint Pt2=Seg.GetPointForTParam(i*tt);
                    d=Pt2.Distance(Pt);
                    if (d<=SNAP_LIMIT*dScale && d<minnDist)
                    {
                        minnDist=d;
                        Ptn=Pt2;
                        t_out=i*tt;
                    }
                }
            }
            //kruh - uhlove uhlove
            if (m_iAngleSnap>0 && Seg is Geometry.C2DCircArcSegment)
            {
                // Candidate angles are measured from the arc centre; each angle that lies on the
                // arc becomes the point at radius m_R, and its parameter is computed back from
                // that point.
                double delta=CConst.c2PI/m_iAngleSnap;
                double phi;
                for (int i=0; i<=m_iAngleSnap; i++)
                {
                    phi=i*delta;
                    Geometry.C2DCircArcSegment ASEG=Seg as Geometry.C2DCircArcSegment;
                    if (ASEG.IsAngleOnArc(phi))
                    {
                        Geometry.C2DPoint P=new Geometry.C2DPoint(ASEG.m_R*Math.Cos(phi), ASEG.m_R*Math.Sin(phi));
                        P.Offset(ASEG.m_Center);
                        d=P.Distance(Pt);
                        if (d<=SNAP_LIMIT*dScale && d<minnDist)
                        {
                            minnDist=d;
                            Ptn=P;
                            t_out=ASEG.GetTParamForPoint(Ptn);
                        }
                    }
                }
            }
            // A parameter outside [0, 1] gives null; when PrevSnap is passed, that object is
            // updated and returned instead of a new one.
            if (t_out>=0 && t_out<=1)
            {
                Geometry.CMatchPoint MP;
                if (PrevSnap==null)
                    MP=new Geometry.CMatchPoint();
                else
                    MP=PrevSnap;
                MP.m_dT=t_out;
                MP.m_ptPos=Ptn;
                return MP;
            } else {
                return null;
            } 
        }
        public double SnapAngle(Geometry.C2DPoint V, double dScale)
        {
            if (V.IsZero()) return 0;
            double phi=V.Angle;
            if (m_iAngleSnap<=0) return phi;
            // Phi is brought into (-2π, 2π) before rounding to the nearest step; with 8 steps
            // delta is π/4, so phi = 0.8 rounds to i = 1 and AngS = π/4.
            while (phi<=-CConst.c2PI)
                phi+=CConst.c2PI;
            while (phi>=CConst.c2PI)
                phi-=CConst.c2PI;
            double delta=CConst.c2PI/m_iAngleSnap;
            int i=(int)Math.Round(phi/delta);
            double AngS=i*delta;
            // V is compared with its point on the unit line from the origin along AngS; only if
            // that distance is within tolerance is the rounded angle returned, otherwise the
            // unsnapped phi.
            Geometry.C2DLineSegment Line=new Geometry.C2DLineSegment(0,0,Math.Cos(AngS), Math.Sin(AngS));
            double t=Line.GetTParamForPoint(V);
            Geometry.C2DPoint Out=Line.GetPointForTParam(t);
            double d=V.Distance(Out);
            if (d<=SNAP_LIMIT*dScale) return AngS;
            return phi;
        }
    }
}
