/*
 * A mutable double-precision 3D vector used as a point, an offset or a normal. Its float views
 * feed OpenGL calls, and Normalize scales it in place. Load and Save move three doubles in x, y, z
 * order, and VectorProduct forms a cross product with a 3D vector or with a planar 2D one.
 */
using System;
using System.IO;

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
        }

        public float fY {
            get {
                return (float)dY;
            }
        }

        public float fZ {
            get {
                return (float)dZ;
            }
        }

        public double Norm {
            get {
                return Math.Sqrt(dX * dX + dY * dY + dZ * dZ);
            }
        }

        /// <summary>
        /// Returns the length before scaling, so the caller gets both the unit vector and its
        /// original size.
        /// </summary>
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

        /// <summary>
        /// Reads exactly the 24 bytes that Save writes, in the same order.
        /// </summary>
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

        public C3DPoint VectorProduct(C3DPoint V2) {
            // Right-handed cross product: (1, 0, 0) × (0, 1, 0) gives (0, 0, 1).
            return new C3DPoint(dY * V2.dZ - dZ * V2.dY, dZ * V2.dX - dX * V2.dZ, dX * V2.dY - dY * V2.dX);
        }

        // V2 is taken as (x, y, 0)
        public C3DPoint VectorProduct(C2DPoint V2) {
            // Example: (0, 0, 1) × (1, 0) gives (0, 1, 0).
            return new C3DPoint(-dZ * V2.dY, dZ * V2.dX, dX * V2.dY - dY * V2.dX);
        }
        #endregion
    }
}
