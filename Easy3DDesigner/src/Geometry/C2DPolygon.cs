/*
 * Tests two point polygons for overlap using separating axes. Each edge normal, including the one
 * for the closing edge from last to first point, becomes an axis onto which both polygons are
 * projected. A gap between the two projections proves the polygons are apart, and Intersects runs
 * this test from both sides.
 */
using System;
using System.Collections.Generic;

namespace Geometry
{
	public class C2DPolygon
	{
        public List<C2DPoint> m_Pts = null;
        public C2DPolygon()
        {
            m_Pts = new List<C2DPoint>();
        }
        //priprav
        private CInterval Project(C2DLineSegment ProjLine)
        {
            // The interval starts inverted so the first point sets both bounds. Parameters are
            // scaled by the axis length squared, which is the same for both polygons and so does
            // not change whether they overlap.
            CInterval Res=new CInterval(Double.MaxValue, Double.MinValue);
            foreach (C2DPoint Pt in m_Pts)
            {
                double dT=ProjLine.GetTParamForPoint(Pt);
                if (dT<Res.dMin) Res.dMin=dT;
                if (dT>Res.dMax) Res.dMax=dT;
            }
            return Res;
        }
        public Boolean Intersects(C2DPolygon P2)
        {
            if (!UniDirIntersectionTest(P2)) return false;
            if (!P2.UniDirIntersectionTest(this)) return false;
            return true;
        }
        //pouze test zdali dany polygon nema prunik s Pol1
        //kolize je detekovana odvazne, ne vsechny kolize musi byt detekovany, ale vesmes prunik neni false
        public Boolean UniDirIntersectionTest(C2DPolygon P2)
        {
            C2DPoint P;
            // The axis line stays at the origin and only its offset changes per edge.
            // GetTParamForPoint reads just the start and the offset, so the stale end point does
            // not matter.
            C2DLineSegment HelpSeg=new C2DLineSegment(0,0,1,1);
            for (int i=1; i<m_Pts.Count; i++)
            {
                P=m_Pts[i]-m_Pts[i-1];
                HelpSeg.m_EndOfs.Assign(P);
                HelpSeg.m_EndOfs.Rot90();
                CInterval IT1=Project(HelpSeg);
                CInterval IT2=P2.Project(HelpSeg);
                // For convex polygons, overlap on every axis of both polygons means they
                // intersect; for non-convex ones, overlap can be reported where none exists.
                if (!IT1.Overlap(IT2)) return false;
            }
            P=m_Pts[0]-m_Pts[m_Pts.Count-1];
            HelpSeg.m_EndOfs.Assign(P);
            HelpSeg.m_EndOfs.Rot90();
            CInterval IT3=Project(HelpSeg);
            CInterval IT4=P2.Project(HelpSeg);
            if (!IT3.Overlap(IT4)) return false;
            return true;
        }
    }
}
