using System;

namespace Geometry
{
    //1-D interval, projection of a polygon onto an axis (separating axis test)
    public class CInterval
    {
        public double dMin;
        public double dMax;
        public CInterval(double dMin_, double dMax_)
        {
            dMin=dMin_;
            dMax=dMax_;
        }
        //true, if the intervals share more than a touching point (neighbour polygons share an edge)
        public bool Overlap(CInterval I2)
        {
            return Math.Min(dMax, I2.dMax)-Math.Max(dMin, I2.dMin)>Geometry.ZeroEps;
        }
    }
}
