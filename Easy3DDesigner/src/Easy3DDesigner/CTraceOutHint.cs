/*
 * Models a straight lead-out that leaves a contour link at its start points and ends at free end
 * points, once on the top profile and once on the bottom profile. A new hint starts with a 10 mm
 * chord along x, and CreateFromTemplate carries a template's chord length and its angle to the
 * contour tangent over to a picked link. Only the end points can be dragged, and each move
 * invalidates the hint. ApproximateHintPath builds paired approximations of both chords for the
 * surface DrawPersp renders, and save and load share one fixed order of the four points.
 */
using System;
using System.IO;
using System.Drawing;
using OpenGL;
using Geometry;
using GalnoNix;


namespace Easy3DDesigner {
    public class CTraceOutHint : CBurnHint {
        /// <summary>
        /// Start points lie on the link the lead-out leaves; end points are its free ends.
        /// </summary>
        public C2DPoint m_ptTopStart;
        public C2DPoint m_ptBotStart;
        public C2DPoint m_ptTopEnd;
        public C2DPoint m_ptBotEnd;

        //-------------------------------------------------------------------------------
        public CTraceOutHint(CEasy3DWpc Wpc) : base(Wpc) {
            m_eType = EBurnHintType.TraceOut;
            m_eOri = ESectionOri.Opposite;

            m_ptTopStart = new C2DPoint(0, 0);
            m_ptBotStart = new C2DPoint(0, 0);
            // The default chord of length 10 along x gives an instance used as a template a
            // non-zero TrackOutLen.
            m_ptTopEnd   = new C2DPoint(10, 0);
            m_ptBotEnd   = new C2DPoint(10, 0);
        }
        //-------------------------------------------------------------------------------
        public override bool IsStartHint() {
            return false;
        }
        //-------------------------------------------------------------------------------
        public override bool IsEndHint() {
            return true;
        }
        //-------------------------------------------------------------------------------
        public double TrackOutDeviation {
            get { 
                C2DPoint TrackOut = m_ptTopEnd - m_ptTopStart;
                if (TrackOut.IsZero()) { 
                    return 0; 
                }
                return m_ptTangent.AngleTo(TrackOut);
            }
        }
        //-------------------------------------------------------------------------------
        public double ExitSlope {
            get { 
                // Not Applicable to this hint
                return 0;
            }
        }
        //-------------------------------------------------------------------------------
        public double ExitDeviation {
            get { 
                // Not Applicable to this hint
                return 0;
            }
        }
        //-------------------------------------------------------------------------------
        public double TrackOutLen {
            get { 
                return (m_ptTopEnd - m_ptTopStart).Norm; 
            }
        }
        //-------------------------------------------------------------------------------
        public override CBurnHint CreateFromTemplate(CSelectRec Place, CEasy3DWpc Wpc) {
            CTraceOutHint TmpHint = new CTraceOutHint(Wpc);

            // 1. start = (first selected pt) link position in [Top,Bottom] profiles
            TmpHint.m_ptTopStart.Assign(Place.m_Link.m_TopPt.m_ptPos);
            // The new hint starts at the top and bottom positions of the picked link, and its
            // orientation follows the pick.
            TmpHint.m_ptBotStart.Assign(Place.m_Link.m_BotPt.m_ptPos);
            TmpHint.m_eOri = Place.m_eDir;

            // 2. tangent = connecting surface tangent
            C2DPoint T1, T2;
            CCustom2DContour TC = Wpc.m_TopProfile.GetContourByID(Place.m_Link.m_TopPt.m_iContourInd);
            TC.GetTangents(Place.m_Link.m_TopPt, out T1, out T2);
            if (Place.m_eDir == ESectionOri.Direct) {
                TmpHint.m_ptTangent = T2;
            } else {    // opposite or undetermined
                TmpHint.m_ptTangent = T1;
            }

            // 3. V = direction of ptEnd - ptStart
            C2DPoint V = TmpHint.m_ptTangent.Duplicate();
            // Angle and length come from this template, not from TmpHint, which still has its
            // default end points.
            double dAngle = TrackOutDeviation;   
            // Each of the two tests negates the angle, so a clockwise contour with index 0 or more
            // keeps the original sign.
            if (TC.Orientation == ELoopOrientation.CWise) {
                dAngle = -1.0 * dAngle;
            }
            if (Place.m_Link.m_TopPt.m_iContourInd >= 0) {
                dAngle = -1.0 * dAngle;
            }
            // Unlike the lead-in, the mirror to π minus the angle applies when orientation is not
            // Opposite. Example: deviation 0.3 on a non-clockwise contour with index -1 and Direct
            // orientation gives π - 0.3 ≈ 2.84 rad.
            if (Place.m_eDir != ESectionOri.Opposite) {
                dAngle = Math.PI - dAngle;
            }
            V.Rotate(dAngle);
            // The same offset is added to both starts, so the top and bottom chords stay parallel
            // and of equal length.
            TmpHint.m_ptTopEnd = TmpHint.m_ptTopStart + TrackOutLen * V;
            TmpHint.m_ptBotEnd = TmpHint.m_ptBotStart + TrackOutLen * V;

            return TmpHint;
        }
        //-------------------------------------------------------------------------------
        public override EWRRResult SaveInternals(BinaryWriter W) {
            // The write order must match LoadInternals and is the same order the lead-in hint
            // uses.
            m_ptTopStart.Save(W);
            m_ptBotStart.Save(W);
            m_ptTopEnd.Save(W);
            m_ptBotEnd.Save(W);
            return EWRRResult.OK;
        }
        //-------------------------------------------------------------------------------
        public override EWRRResult LoadInternals(BinaryReader R) {
            m_ptTopStart.Load(R);
            m_ptBotStart.Load(R);
            m_ptTopEnd.Load(R);
            m_ptBotEnd.Load(R);
            return EWRRResult.OK;
        }
        //-------------------------------------------------------------------------------
        public override int GetNearestEditPt(C2DPoint Pt, int iLayer, out double dDist) {
            // Only end points are reachable; the id returned has the item bits clear and the layer
            // flag set, which GetEditPtCoord and MoveEditPtTo decode.
            if (iLayer == 0) {      // TopLayer
                dDist = (Pt - m_ptTopEnd).Norm;
                return TopLayerFlg;     // ItemID = 0
            } else if (iLayer == 1) { // BotLayer
                dDist = (Pt - m_ptBotEnd).Norm;
                return BotLayerFlg;     // ItemID = 0
            } 
            return base.GetNearestEditPt(Pt, iLayer, out dDist);
        }
        //-------------------------------------------------------------------------------
        public override C2DPoint GetEditPtCoord(int iEditPt) {
            // An id with clear item bits and a layer flag addresses an end point; any other id
            // goes to the base class.
            if ((iEditPt & ItemIDFlg) == 0) {
                if ((iEditPt & TopLayerFlg) != 0) {       // TopLayer
                    return m_ptTopEnd;
                }
                if ((iEditPt & BotLayerFlg) != 0) {        // BotLayer
                    return m_ptBotEnd;
                }
            }
            return base.GetEditPtCoord(iEditPt);
        }
        //-------------------------------------------------------------------------------
        public override bool MoveEditPtTo(int iEditPt, C2DPoint ptNew) {
            // Ids with item bits set, or with no layer flag, return false and are not passed to
            // the base class.
            if ((iEditPt & ItemIDFlg) == 0 && 
                (iEditPt & TopLayerFlg) != 0) {       // TopLayer
                m_ptTopEnd = ptNew;
                Invalidate();
                return true;
            } 
            if ((iEditPt & ItemIDFlg) == 0 && 
                (iEditPt & BotLayerFlg) !=0  ) {        // BotLayer
                m_ptBotEnd = ptNew;
                Invalidate();
                return true;
            }
            return false;
        }
        //-------------------------------------------------------------------------------
        public override void ApproximateHintPath() {
            // Each line is built from its start point and the offset to its end, as in the
            // lead-in.
            C2DLineSegment TopLine = new C2DLineSegment(m_ptTopStart.dX, 
                                                           m_ptTopStart.dY,
                                                           m_ptTopEnd.dX - m_ptTopStart.dX,
                                                           m_ptTopEnd.dY - m_ptTopStart.dY);
            C2DLineSegment BotLine = new C2DLineSegment(m_ptBotStart.dX, 
                                                           m_ptBotStart.dY,
                                                           m_ptBotEnd.dX - m_ptBotStart.dX,
                                                           m_ptBotEnd.dY - m_ptBotStart.dY);

            m_TopApprox.Clear();
            m_BotApprox.Clear();

            // both lines have the same length (Z is straight)
            CSegSeq.SyncSegmentApprox(TopLine, BotLine,
                                      m_Wpc.m_dMaxDelta, m_TopApprox, m_BotApprox);
            // Records that the paired approximations have been built from the current points.
            m_bApproxFlag = true;
        }
        //-------------------------------------------------------------------------------
        public override void DrawPersp(double dScale) {
            Color clTop;
            Color clBot;
            Color clgTop;
            Color clgBot;

            double dScaleBall = 1;
            double dLineW = 1;
            // States are tested in the order Selected, Selectable, Hovered; selected and hovered
            // enlarge the rod through dScaleBall and dLineW.
            if ((m_eFlags & EEditFlags.Selected)!=0) {
                dScaleBall = 2.4;
                dLineW     = 4;
                clTop  = Color.OrangeRed;
                clBot  = Color.DimGray;
                clgTop = clTop;
                clgBot = clBot;
            } else if ((m_eFlags & EEditFlags.Selectable)!=0) {
                clTop  = Color.FromArgb(140, Color.Tan);
                clBot  = Color.FromArgb(140, Color.Tan);
                clgTop = clTop;
                clgBot = clBot;
            } else if ((m_eFlags & EEditFlags.Hovered)!=0) {
                dScaleBall = 2.4;
                dLineW     = 4;
                clTop  = Color.Tan;
                clBot  = Color.Tan;
                clgTop = Color.FromArgb(200, clTop);
                clgBot = Color.FromArgb(200, clBot);
            } else {
                clTop  = Color.DarkRed;
                clBot  = Color.DarkGray;
                clgTop = Color.FromArgb(200, clTop);
                clgBot = Color.FromArgb(200, clBot);
            }
    		
            // The rod stands at the top end and points toward the bottom end, tilted out of the
            // plane by Thick: a gap of 6 with Thick 8 gives dRayLen 10 and dRayAngV = atan2(8, 6)
            // ≈ 0.93 rad.
            C2DPoint DiffEnd = m_ptBotEnd - m_ptTopEnd;
		    double dLen2 = DiffEnd.Norm2;
		    double dLen = Math.Sqrt(dLen2); 
		    double dRayLen = Math.Sqrt(dLen2 + Thick*Thick);
		    double dRayAngV = Math.Atan2(Thick, dLen);

            double zAngle;
            // A near-zero gap has no direction, so no turn about z is applied.
            if (dLen > 0.00001) {
                zAngle = Math.Atan2(DiffEnd.dY, DiffEnd.dX);
            } else {
                zAngle = 0;
            }

            OGL.glPushMatrix();
            OGL.glColor4ub(clBot.R, clBot.G, clBot.B, clBot.A);
            OGL.glTranslatef(m_ptTopEnd.fX, m_ptTopEnd.fY, 0);
            // The gap angle minus 90 degrees lines the gap up with the local y axis; the next
            // rotation tilts the rod by dRayAngV.
            OGL.glRotatef((float)(180.0 / Math.PI * zAngle - 90), 0, 0, 1);
            OGL.glRotatef((float)(180.0 / Math.PI * dRayAngV), -1, 0, 0);
            // The cylinder begins 0.05 * dLineW * Thick before the top end and is 0.1 * dLineW *
            // Thick longer than the rod, so it overhangs both ends equally; with Thick 10 and
            // dLineW 4 that is 2 at each end. Its radius is 0.4 * dScaleBall * dScale.
            OGLH.glhCylinder(0, (float)(-0.05 * dLineW * Thick), 0,
                             (float)(0.4 * dScaleBall * dScale), (float)(dRayLen + 0.1 * dLineW * Thick),
                             8);
            OGL.glPopMatrix();

            // The surface between the top and bottom approximations uses clgTop and clgBot, which
            // carry alpha 200 in the hovered and default states.
            DrawSmoothRaySurface(new C2DContour(TopApprox), new C2DContour(BotApprox), 
                                 Thick, clgTop, clgBot);
        }
        //-------------------------------------------------------------------------------
        public override void DrawOrtho(int iProfID, CEditContext EC, uint iOGLListID, double dScale) {
            Color clR1;
            Color clR2;
            double dScaleMov = 1;

            // The marker on the profile that holds the selected end point is drawn 1.5 times
            // larger; hovering enlarges it as well.
            if ((m_iSelItem & ItemIDFlg) == 0 &&
                (m_iSelItem & TopLayerFlg) != 0 && iProfID == 0) {
                    dScaleMov = 1.5;
            } else if ((m_iSelItem & ItemIDFlg) == 0 &&
                       (m_iSelItem & BotLayerFlg) != 0 && iProfID == 1) {
                    dScaleMov = 1.5;
            }

            if ((m_eFlags & (EEditFlags.Selectable | EEditFlags.Selected | EEditFlags.Hovered)) != 0) {
                OGL.glLineWidth(2);
            } else {
                OGL.glLineWidth(1);
            }

            // Grayed overrides every other state. clR1 colours the start vertex and clR2 the end
            // vertex, so each chord is shaded from start to end.
            if ((m_eFlags & EEditFlags.Grayed)!=0) {
                clR1 = Color.FromArgb(102, 76, 76, 153);
                clR2 = Color.FromArgb(102, 76, 76, 153);
            } else if ((m_eFlags & EEditFlags.Selected)!=0) {
                clR1 = Color.FromArgb(255, 178, 51, 25);
                clR2 = Color.FromArgb(200, 70, 25, 0);
            } else if ((m_eFlags & EEditFlags.Selectable)!=0) {
                clR1 = Color.FromArgb(204, 150, 25, 0);
                clR2 = Color.FromArgb(51, 76, 25, 0);
            } else if ((m_eFlags & EEditFlags.Hovered)!=0) {
                clR1 = Color.FromArgb(224, 178, 51, 25);
                clR2 = Color.FromArgb(80, 76, 25, 0); 
                dScaleMov = 1.5;
            } else {
                clR1 = Color.FromArgb(204, 178, 51, 25);
                clR2 = Color.FromArgb(51, 76, 25, 0);
            }

            //...segment
            if (iProfID==0) {
                OGL.glBegin(OGL.GL_LINE_STRIP);
                    OGL.glColor4ub(clR1.R, clR1.G, clR1.B, clR1.A);
                    OGL.glVertex3f(m_ptTopStart.fX, m_ptTopStart.fY, 0);
                    OGL.glColor4ub(clR2.R, clR2.G, clR2.B, clR2.A);
                    OGL.glVertex3f(m_ptTopEnd.fX, m_ptTopEnd.fY, 0);
                OGL.glEnd();
                OGL.glPushMatrix();
                    // The marker display list sits at the free end point, whereas the lead-in puts
                    // it at the start.
                    OGL.glTranslatef(m_ptTopEnd.fX, m_ptTopEnd.fY, 0);
                    OGL.glScaled(dScaleMov * dScale, dScaleMov * dScale, dScale);
                    OGL.glCallList(iOGLListID);
                OGL.glPopMatrix();
            } else {
                OGL.glBegin(OGL.GL_LINE_STRIP);
                    OGL.glColor4ub(clR1.R, clR1.G, clR1.B, clR1.A);
                    OGL.glVertex3f(m_ptBotStart.fX, m_ptBotStart.fY, 0);
                    OGL.glColor4ub(clR2.R, clR2.G, clR2.B, clR2.A);
                    OGL.glVertex3f(m_ptBotEnd.fX, m_ptBotEnd.fY, 0);
                OGL.glEnd();
                OGL.glPushMatrix();
                    OGL.glTranslatef(m_ptBotEnd.fX, m_ptBotEnd.fY, 0);
                    OGL.glScaled(dScaleMov * dScale, dScaleMov * dScale, dScale);
                    OGL.glCallList(iOGLListID);
                OGL.glPopMatrix();
            }
        }
        //-------------------------------------------------------------------------------
        public override string GetStatusText() {
            // Converting to decimal before rounding gives exactly three decimals in the text.
            double dTopLen = (m_ptTopEnd - m_ptTopStart).Norm;
            double dBotLen = (m_ptBotEnd - m_ptBotStart).Norm;
            decimal TL = Math.Round(Convert.ToDecimal(dTopLen), 3);
            decimal BL = Math.Round(Convert.ToDecimal(dBotLen), 3);
            return String.Format("Lead-out, length (top/bottom) {0}/{1} mm", TL, BL);
        }
    }
}
