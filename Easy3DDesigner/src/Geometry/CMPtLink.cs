/*
 * Links a top match point to a bottom match point and holds a forward and a backward burn hint. It
 * computes the link's 3D length from the planar offset and a thickness, and draws it as a scaled,
 * sheared OpenGL cylinder. Both match points must be set before GetLength or Draw is called,
 * because the default constructor leaves them null.
 */
using System;
using OpenGL;
using Easy3DDesigner;

namespace Geometry {
    public class CMPtLink {

        public CMPtLink() {
            m_TopPt = null;
            m_BotPt = null;
            m_BHFwd = null;
            m_BHBack = null;
            // -1 marks a link that has no approximation segment index yet.
            m_iTopApproxInd = -1;
            m_iBotApproxInd = -1;
        }

        public CMPtLink(CMatchPoint TopMPt, CMatchPoint BotMPt) {
            m_TopPt = TopMPt;
            m_BotPt = BotMPt;
            m_BHFwd = null;
            m_BHBack = null;
            m_iTopApproxInd = -1;
            m_iBotApproxInd = -1;
        }

        public CMatchPoint m_TopPt;
        public CMatchPoint m_BotPt;
        public CBurnHint m_BHFwd; // forward
        public CBurnHint m_BHBack; // backward
        public int m_iTopApproxInd; // Top profile approx segment index
        public int m_iBotApproxInd; // Bottom profile approx segment index

        #region Properties
        /// <summary>
        /// The forward hint is returned only when it exists and does not terminate a section;
        /// otherwise null.
        /// </summary>
        public CBurnHint RunBurnHint {
            get {
                if (m_BHFwd != null && !m_BHFwd.IsSectionTerminator()) {
                    return m_BHFwd;
                }
                else {
                    return null;
                }
            }
        }
        #endregion

        #region Operations
        /// <summary>
        /// Returns the hypotenuse of the planar offset and the thickness; for example, top (0,0),
        /// bottom (3,4) and thickness 12 give √(25+144) = 13.
        /// </summary>
        public double GetLength(double dThick) {
            if ((m_TopPt.m_ptPos - m_BotPt.m_ptPos).IsZero()) {
                return dThick;
            }
            else {
                double dDeltaX = m_TopPt.m_ptPos.dX - m_BotPt.m_ptPos.dX;
                double dDeltaY = m_TopPt.m_ptPos.dY - m_BotPt.m_ptPos.dY;
                double dRodLenSqr = dDeltaX * dDeltaX + dDeltaY * dDeltaY;
                return Math.Sqrt(dRodLenSqr + dThick * dThick);
            }
        }

        public void Draw(double dThick, double dScale) {
            C2DPoint ptRodChord = m_BotPt.m_ptPos - m_TopPt.m_ptPos;

            // The push/pop pair keeps the caller's modelview matrix unchanged after drawing.
            OGL.glPushMatrix();
            OGL.glTranslatef(m_TopPt.m_ptPos.fX, m_TopPt.m_ptPos.fY, 0.0f);
            OGL.glScaled(1.0, 1.0, dThick);

            float[] cylMatrix = {1.0f, 0.0f, 0.0f, 0.0f,
                             0.0f, 1.0f, 0.0f, 0.0f,
                             0.0f, 0.0f, 1.0f, 0.0f,
                             0.0f, 0.0f, 0.0f, 1.0f};
            double dDeltaX = (m_TopPt.m_ptPos.dX - m_BotPt.m_ptPos.dX);
            double dDeltaY = (m_TopPt.m_ptPos.dY - m_BotPt.m_ptPos.dY);
            // OpenGL matrices are column-major, so indices 8 and 9 are the X and Y of the third
            // column; a point's Z then adds Z·dDeltaX to X and Z·dDeltaY to Y, shearing the
            // drawing along the offset between the top and bottom points.
            cylMatrix[8] = (float)dDeltaX;
            cylMatrix[9] = (float)dDeltaY;

            OGL.glMultMatrixf(cylMatrix);
            // glRotatef takes degrees, so the chord angle in radians is converted before adding
            // 90°.
            OGL.glRotatef((float)(180.0 / Math.PI * ptRodChord.Angle + 90.0), 0.0f, 0.0f, 1.0f);
            // Y is stretched by length over thickness, for example 13/12 in the GetLength case.
            OGL.glScaled(0.5 * dScale, 0.5 * (GetLength(dThick) / dThick) * dScale, 1.0);
            OGL.glRotatef(-90.0f, 1.0f, 0.0f, 0.0f);

            OGLH.glhCylinder(0.0f, 0.0f, 0.0f, 1.0f, 1.0f, 8);
            OGL.glPopMatrix();
        }
        #endregion
    }
}
