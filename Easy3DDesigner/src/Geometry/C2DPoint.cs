/*
 * A mutable 2D point or vector with double-precision coordinates. It offers length, polar angle
 * and rotation, in-place edits, arithmetic operators that return new instances, and binary
 * save/load. Near-zero tests use the Geometry.ZeroEps tolerance, and Rotate relies on the Norm and
 * Angle properties to go through polar form.
 */
using System;
using System.IO;
using GalnoNix;

namespace Geometry {
    public class C2DPoint {

        #region Members
        public double dX;
        public double dY;
        #endregion

        #region Properties
        /// <summary>
        /// Float view of the stored doubles; reading narrows to float, and writing widens the float
        /// back into the double field.
        /// </summary>
        public float fX {
            get {
                return (float)dX;
            }
            set {
                dX = value;
            }
        }

        public float fY {
            get {
                return (float)dY;
            }
            set {
                dY = value;
            }
        }

        /// <summary>
        /// The test is strict on both sides, so a coordinate exactly equal to ZeroEps or -ZeroEps
        /// counts as non-zero.
        /// </summary>
        public bool IsZero() {
            return (dX > -Geometry.ZeroEps && dX < Geometry.ZeroEps)
                && (dY > -Geometry.ZeroEps && dY < Geometry.ZeroEps);
        }

        public double Norm {
            get {
                return Math.Sqrt(dX * dX + dY * dY);
            }
        }

        public double Norm2 {
            get {
                return dX * dX + dY * dY;
            }
        }

        /// <summary>
        /// Divides both coordinates by the current length and returns that length; for example,
        /// (3,4) becomes (0.6,0.8) and the method returns 5.
        /// </summary>
        public double Normalize() {
            double dNorm = Norm;
            dX /= dNorm;
            dY /= dNorm;
            return dNorm;
        }

        /// <summary>
        /// Near-zero vectors report 0 instead of the Atan2 result; otherwise the value is in
        /// radians in the range -π to π.
        /// </summary>
        public double Angle {
            get {
                if (Math.Abs(dX) < Geometry.ZeroEps && Math.Abs(dY) < Geometry.ZeroEps) {
                    return 0.0;
                }
                else {
                    return Math.Atan2(dY, dX);
                }
            }
        }
        #endregion

        #region Construction, destruction
        public C2DPoint() {
            dX = 0.0;
            dY = 0.0;
        }

        public C2DPoint(double dX_, double dY_) {
            dX = dX_;
            dY = dY_;
        }

        public C2DPoint(C2DPoint SrcPt) {
            dX = SrcPt.dX;
            dY = SrcPt.dY;
        }

        /// <summary>
        /// Reads X and then Y as doubles, the same order that Save writes them, so a saved point
        /// round-trips.
        /// </summary>
        public C2DPoint(BinaryReader R) {
            Load(R);
        }
        #endregion

        #region Operations
        public void Assign(C2DPoint SrcPt) {
            dX = SrcPt.dX;
            dY = SrcPt.dY;
        }

        public void Assign(double dX_, double dY_) {
            dX = dX_;
            dY = dY_;
        }

        public C2DPoint Duplicate() {
            return new C2DPoint(this);
        }

        public void Load(BinaryReader R) {
            dX = R.ReadDouble();
            dY = R.ReadDouble();
        }

        public void Save(BinaryWriter W) {
            W.Write(dX);
            W.Write(dY);
        }

        /// <summary>
        /// The operators never change their operands; each one builds a new point, unlike Offset,
        /// Scale and Invert, which modify this instance.
        /// </summary>
        public static C2DPoint operator +(C2DPoint P1, C2DPoint P2) {
            return new C2DPoint(P1.dX + P2.dX, P1.dY + P2.dY);
        }

        public static C2DPoint operator -(C2DPoint P1, C2DPoint P2) {
            return new C2DPoint(P1.dX - P2.dX, P1.dY - P2.dY);
        }

        public static C2DPoint operator -(C2DPoint P) {
            return new C2DPoint(-P.dX, -P.dY);
        }

        public static C2DPoint operator *(double dK, C2DPoint P) {
            return new C2DPoint(dK * P.dX, dK * P.dY);
        }

        public void Offset(C2DPoint ptOfs) {
            dX += ptOfs.dX;
            dY += ptOfs.dY;
        }

        public void Offset(double dXOfs, double dYOfs) {
            dX += dXOfs;
            dY += dYOfs;
        }

        /// <summary>
        /// Rotates about the origin by converting to polar form, adding dAngle in radians and
        /// converting back. A zero vector is left unchanged because its angle is undefined.
        /// </summary>
        public void Rotate(double dAngle) {
            if (IsZero()) { // (0.0, 0.0)    
                return;
            }
            double dRad = Norm;
            double dAng = Angle;
            dAng += dAngle;
            dX = dRad * Math.Cos(dAng);
            dY = dRad * Math.Sin(dAng);
        }

        /// <summary>
        /// Works the same way but measures radius and angle from ptOrigin. A point that coincides
        /// with the origin stays put.
        /// </summary>
        public void Rotate(C2DPoint ptOrigin, double dAngle) {
            double dDeltaX = dX - ptOrigin.dX;
            double dDeltaY = dY - ptOrigin.dY;
            double dRad = Math.Sqrt(dDeltaX * dDeltaX + dDeltaY * dDeltaY);
            if (Geometry.IsZero(dRad)) {
                return;
            }
            double dAng = Math.Atan2(dDeltaY, dDeltaX);
            dAng += dAngle;
            dX = ptOrigin.dX + dRad * Math.Cos(dAng);
            dY = ptOrigin.dY + dRad * Math.Sin(dAng);
        }

        /// <summary>
        /// Swaps and negates to turn the vector 90° counter-clockwise, for example (1,0) becomes
        /// (0,1) and (0,1) becomes (-1,0).
        /// </summary>
        public void Rot90() {
            double dNewY = dX;
            dX = -dY;
            dY = dNewY;
        }

        public void Invert() {
            dX = -dX;
            dY = -dY;
        }

        public void Scale(double dK) {
            dX *= dK;
            dY *= dK;
        }

        public double Distance(C2DPoint Pt) {
            double dDeltaX, dDeltaY;
            dDeltaX = Pt.dX - dX;
            dDeltaY = Pt.dY - dY;
            return Math.Sqrt(dDeltaX * dDeltaX + dDeltaY * dDeltaY);
        }

        /// <summary>
        /// Returns the difference of the two polar angles, passed through Geometry.NormalizeAngle.
        /// </summary>
        public double AngleTo(C2DPoint V) {
            double dAng1, dAng2, dDiffAng;
            dAng1 = Math.Atan2(dY, dX);
            dAng2 = Math.Atan2(V.dY, V.dX);
            dDiffAng = dAng2 - dAng1;
            return Geometry.NormalizeAngle(dDiffAng);
        }

        /// <summary>
        /// Shifts this vector's angle by 2π so the result has the requested sign. For example, with
        /// this at π/2, V at 0 and bCCWise true, dAng1 becomes -3π/2 and the result is 3π/2.
        /// Counter-clockwise results are never negative, and clockwise results are never positive.
        /// </summary>
        public double OrientedAngleTo(C2DPoint V, bool bCCWise) {
            double dAng1, dAng2;
            dAng1 = Math.Atan2(dY, dX);
            dAng2 = Math.Atan2(V.dY, V.dX);
            if (bCCWise) {
                if (dAng1 > dAng2) {
                    dAng1 = dAng1 - 2.0 * Math.PI;
                }
            }
            else {
                if (dAng1 < dAng2) {
                    dAng1 = dAng1 + 2.0 * Math.PI;
                }
            }
            return dAng2 - dAng1;
        }

        /// <summary>
        /// Cross product of the two vectors taken in the XY plane, so only Z can be non-zero; for
        /// example, (1,0)×(0,1) gives (0,0,1).
        /// </summary>
        public C3DPoint VectorProduct(C2DPoint V2) {
            return new C3DPoint(0.0, 0.0, dX * V2.dY - dY * V2.dX);
        }

        /// <summary>
        /// Treats this point as (dX,dY,0) and takes its full 3D cross product with V2.
        /// </summary>
        public C3DPoint VectorProduct(C3DPoint V2) {
            return new C3DPoint(dY * V2.dZ, -dX * V2.dZ, dX * V2.dY - dY * V2.dX);
        }
        #endregion
    }
}
