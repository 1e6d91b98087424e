using System;
using System.IO;
using GalnoNix;

namespace Geometry {
    public class C3DPoint {

        #region Members
        public double dX;
        public double dY;
        public double dZ;
        #endregion

        #region Properties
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

        public float fZ {
            get {
                return (float)dZ;
            }
            set {
                dZ = value;
            }
        }

        public bool IsZero() {
            return (dX > -0.00001 && dX < 0.00001)
                && (dY > -0.00001 && dY < 0.00001)
                && (dZ > -0.00001 && dZ < 0.00001);
        }

        public double Norm {
            get {
                return Math.Sqrt(dX * dX + dY * dY + dZ * dZ);
            }
        }

        public double Norm2 {
            get {
                return dX * dX + dY * dY + dZ * dZ;
            }
        }

        public double Normalize() {
            double dNorm = Norm;
            if (dNorm > 0.0) { // a zero vector (e.g. a degenerate normal) stays zero
                dX /= dNorm;
                dY /= dNorm;
                dZ /= dNorm;
            }
            return dNorm;
        }
        #endregion

        #region Construction, destruction
        public C3DPoint() {
            dX = 0.0;
            dY = 0.0;
            dZ = 0.0;
        }

        public C3DPoint(double dX_, double dY_, double dZ_) {
            dX = dX_;
            dY = dY_;
            dZ = dZ_;
        }

        public C3DPoint(C3DPoint SrcPt) {
            dX = SrcPt.dX;
            dY = SrcPt.dY;
            dZ = SrcPt.dZ;
        }

        public C3DPoint(BinaryReader R) {
            Load(R);
        }
        #endregion

        #region Operations
        public void Assign(C3DPoint SrcPt) {
            dX = SrcPt.dX;
            dY = SrcPt.dY;
            dZ = SrcPt.dZ;
        }

        public void Assign(double dX_, double dY_, double dZ_) {
            dX = dX_;
            dY = dY_;
            dZ = dZ_;
        }

        public C3DPoint Duplicate() {
            return new C3DPoint(this);
        }

        public void Load(BinaryReader R) {
            dX = R.ReadDouble();
            dY = R.ReadDouble();
            dZ = R.ReadDouble();
        }

        public void Save(BinaryWriter W) {
            W.Write(dX);
            W.Write(dY);
            W.Write(dZ);
        }

        public static C3DPoint operator +(C3DPoint P1, C3DPoint P2) {
            return new C3DPoint(P1.dX + P2.dX, P1.dY + P2.dY, P1.dZ + P2.dZ);
        }

        public static C3DPoint operator -(C3DPoint P1, C3DPoint P2) {
            return new C3DPoint(P1.dX - P2.dX, P1.dY - P2.dY, P1.dZ - P2.dZ);
        }

        public static C3DPoint operator -(C3DPoint P) {
            return new C3DPoint(-P.dX, -P.dY, -P.dZ);
        }

        public static C3DPoint operator *(double dK, C3DPoint P) {
            return new C3DPoint(dK * P.dX, dK * P.dY, dK * P.dZ);
        }

        public void Offset(C3DPoint ptOfs) {
            dX += ptOfs.dX;
            dY += ptOfs.dY;
            dZ += ptOfs.dZ;
        }

        public void Offset(double dXOfs, double dYOfs, double dZOfs) {
            dX += dXOfs;
            dY += dYOfs;
            dZ += dZOfs;
        }

        public void Invert() {
            dX = -dX;
            dY = -dY;
            dZ = -dZ;
        }

        public void Scale(double dK) {
            dX *= dK;
            dY *= dK;
            dZ *= dK;
        }

        public double Distance(C3DPoint Pt) {
            double dDeltaX, dDeltaY, dDeltaZ;
            dDeltaX = Pt.dX - dX;
            dDeltaY = Pt.dY - dY;
            dDeltaZ = Pt.dZ - dZ;
            return Math.Sqrt(dDeltaX * dDeltaX + dDeltaY * dDeltaY + dDeltaZ * dDeltaZ);
        }

        public C3DPoint VectorProduct(C3DPoint V2) {
            return new C3DPoint(dY * V2.dZ - dZ * V2.dY, dZ * V2.dX - dX * V2.dZ, dX * V2.dY - dY * V2.dX);
        }

        // V2 is taken as (x, y, 0)
        public C3DPoint VectorProduct(C2DPoint V2) {
            return new C3DPoint(-dZ * V2.dY, dZ * V2.dX, dX * V2.dY - dY * V2.dX);
        }
        #endregion
    }
}
