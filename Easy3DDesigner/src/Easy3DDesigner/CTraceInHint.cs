/*
 * Models a straight lead-in running from free start points to a contour link, given once on the
 * top profile and once on the bottom profile. CreateFromTemplate places a new lead-in at a picked
 * link, taking its length and its angle to the contour tangent from the hint it is called on. Only
 * the two start points can be dragged, and each move invalidates the hint. ApproximateHintPath
 * turns the two chords into paired approximations that DrawPersp renders as a surface, and the
 * four points are saved and loaded in one fixed order.
 */
using System;
using System.Drawing;
using System.IO;
using GalnoNix;
using Geometry;
using OpenGL;

namespace Easy3DDesigner {
    public class CTraceInHint : CBurnHint {

        public CTraceInHint(CEasy3DWpc Wpc) : base(Wpc) {
            m_eType = EBurnHintType.TraceIn;
            m_eOri = ESectionOri.Direct;
            m_ptTopStart = new C2DPoint(0.0, 0.0);
            m_ptBotStart = new C2DPoint(0.0, 0.0);
            m_ptTopEnd = new C2DPoint(0.0, 0.0);
            m_ptBotEnd = new C2DPoint(0.0, 0.0);
        }

        #region Members
        /// <summary>
        /// Start points are the free ends of the lead-in; end points sit on the link it enters.
        /// </summary>
        public C2DPoint m_ptTopStart;
        public C2DPoint m_ptBotStart;
        public C2DPoint m_ptTopEnd;
        public C2DPoint m_ptBotEnd;
        #endregion

        #region Properties
        public override bool IsStartHint() {
            return true;
        }

        public override bool IsEndHint() {
            return false;
        }

        /// <summary>
        /// CreateFromTemplate uses this to carry a template's angle over to a new link; a
        /// zero-length chord reports 0 instead of an undefined angle.
        /// </summary>
        public double TrackInDeviation {
            get {
                C2DPoint ChordStart = m_ptTopEnd - m_ptTopStart;
                if (ChordStart.IsZero()) {
                    return 0.0;
                }
                else {
                    return m_ptTangent.AngleTo(ChordStart);
                }
            }
        }

        public double BurnOffSlope {
            get {
                return 0.0;
            }
        }

        public double BurnOffDeviation {
            get {
                return 0.0;
            }
        }

        /// <summary>
        /// Taken from the top chord only; a hint built from a template gets this same length on
        /// both profiles.
        /// </summary>
        public double TrackInLen {
            get {
                return (m_ptTopEnd - m_ptTopStart).Norm;
            }
        }
        #endregion

        #region Operations
        public override CBurnHint CreateFromTemplate(CSelectRec Place, CEasy3DWpc Wpc) {
            CTraceInHint NewTraceIn = new CTraceInHint(Wpc);
            // The new hint ends at the top and bottom positions of the picked link.
            NewTraceIn.m_ptTopEnd.Assign(Place.m_Link.m_TopPt.m_ptPos);
            NewTraceIn.m_ptBotEnd.Assign(Place.m_Link.m_BotPt.m_ptPos);
            NewTraceIn.m_eOri = Place.m_eDir;
            CCustom2DContour TopContour = Wpc.m_TopProfile.GetContourByID(Place.m_Link.m_TopPt.m_iContourInd);
            C2DPoint ptTopLeftTan, ptTopRightTan;
            // Direct orientation takes the right-hand tangent, any other orientation the left-hand
            // one.
            TopContour.GetTangents(Place.m_Link.m_TopPt, out ptTopLeftTan, out ptTopRightTan);
            if (Place.m_eDir == ESectionOri.Direct) {
                NewTraceIn.m_ptTangent = ptTopRightTan;
            }
            else {
                NewTraceIn.m_ptTangent = ptTopLeftTan;
            }
            C2DPoint ptTraceInDir = NewTraceIn.m_ptTangent.Duplicate();
            // TrackInDeviation and TrackInLen are read from this template, not from NewTraceIn,
            // whose start points are still at the origin.
            double dDevAng = TrackInDeviation;
            // Each of the two tests negates the angle, so they cancel when both hold; Opposite
            // orientation then mirrors it to π minus the angle. Example: deviation 0.2 on a
            // clockwise contour with index 2 and Direct orientation stays 0.2.
            if (TopContour.Orientation == ELoopOrientation.CWise) { // hole
                dDevAng = -1.0 * dDevAng;
            }
            if (Place.m_Link.m_TopPt.m_iContourInd >= 0) { // hole
                dDevAng = -1.0 * dDevAng;
            }
            if (Place.m_eDir == ESectionOri.Opposite) {
                dDevAng = Math.PI - dDevAng;
            }
            // The rotated tangent points from the end back to the start; adding the same offset to
            // both ends keeps the top and bottom chords parallel and of equal length.
            ptTraceInDir.Rotate(dDevAng);
            NewTraceIn.m_ptTopStart = NewTraceIn.m_ptTopEnd + TrackInLen * ptTraceInDir;
            NewTraceIn.m_ptBotStart = NewTraceIn.m_ptBotEnd + TrackInLen * ptTraceInDir;
            return NewTraceIn;
        }

        /// <summary>
        /// The write order must match the read order in LoadInternals.
        /// </summary>
        public override EWRRResult SaveInternals(BinaryWriter W) {
            m_ptTopStart.Save(W);
            m_ptBotStart.Save(W);
            m_ptTopEnd.Save(W);
            m_ptBotEnd.Save(W);
            return EWRRResult.OK;
        }

        public override EWRRResult LoadInternals(BinaryReader R) {
            m_ptTopStart.Load(R);
            m_ptBotStart.Load(R);
            m_ptTopEnd.Load(R);
            m_ptBotEnd.Load(R);
            return EWRRResult.OK;
        }

        /// <summary>
        /// Only start points are reachable: layer 0 measures to the top start, layer 1 to the
        /// bottom start, and the id returned has the item bits clear with the layer flag set.
        /// </summary>
        public override int GetNearestEditPt(C2DPoint Pt, int iLayer, out double dDist) {
            if (iLayer == 0) {
                dDist = (Pt - m_ptTopStart).Norm;
                return TopLayerFlg;
            }
            else if (iLayer == 1) {
                dDist = (Pt - m_ptBotStart).Norm;
                return BotLayerFlg;
            }
            else {
                return base.GetNearestEditPt(Pt, iLayer, out dDist);
            }
        }

        public override C2DPoint GetEditPtCoord(int iEditPt) {
            // An id with clear item bits and a layer flag addresses a start point; any other id
            // goes to the base class.
            if ((iEditPt & ItemIDFlg) == 0) {
                if ((iEditPt & TopLayerFlg) != 0) {
                    return m_ptTopStart;
                }
                if ((iEditPt & BotLayerFlg) != 0) {
                    return m_ptBotStart;
                }
            }
            return base.GetEditPtCoord(iEditPt);
        }

        /// <summary>
        /// A handled move calls Invalidate and returns true; ids not handled here return false and
        /// are not passed to the base class.
        /// </summary>
        public override bool MoveEditPtTo(int iEditPt, C2DPoint ptNew) {
            if ((iEditPt & ItemIDFlg) == 0 && (iEditPt & TopLayerFlg) != 0) {
                m_ptTopStart = ptNew;
                Invalidate();
                return true;
            }
            else if ((iEditPt & ItemIDFlg) == 0 && (iEditPt & BotLayerFlg) != 0) {
                m_ptBotStart = ptNew;
                Invalidate();
                return true;
            }
            return false;
        }

        public override void ApproximateHintPath() {
            // Each line is built from its start point and the offset to its end, so it runs
            // exactly from start to end.
            C2DLineSegment TopLine = new C2DLineSegment(m_ptTopStart.dX, m_ptTopStart.dY, m_ptTopEnd.dX - m_ptTopStart.dX, m_ptTopEnd.dY - m_ptTopStart.dY);
            C2DLineSegment BotLine = new C2DLineSegment(m_ptBotStart.dX, m_ptBotStart.dY, m_ptBotEnd.dX - m_ptBotStart.dX, m_ptBotEnd.dY - m_ptBotStart.dY);
            m_TopApprox.Clear();
            m_BotApprox.Clear();
            // Both chords are approximated together within m_Wpc.m_dMaxDelta into paired lists,
            // and m_bApproxFlag then records that the approximation has been built.
            CSegSeq.SyncSegmentApprox(TopLine, BotLine, m_Wpc.m_dMaxDelta, m_TopApprox, m_BotApprox);
            m_bApproxFlag = true;
        }

        public override void DrawPersp(double dScale) {
            Color MainColor, TopColor, BotColor, BackColor;
            double dWid = 1.0;
            double dThick = 1.0;

            // States are tested in the order Selected, Selectable, Hovered; selected and hovered
            // hints draw a thicker rod.
            if ((m_eFlags & EEditFlags.Selected) != 0) {
                dWid = 2.0;
                dThick = 1.5;
                MainColor = Color.OrangeRed;
                TopColor = Color.OrangeRed;
                BackColor = MainColor;
                BotColor = TopColor;
            }
            else if ((m_eFlags & EEditFlags.Selectable) != 0) {
                MainColor = Color.FromArgb(140, Color.OrangeRed);
                TopColor = Color.FromArgb(140, Color.OrangeRed);
                BackColor = MainColor;
                BotColor = TopColor;
            }
            else if ((m_eFlags & EEditFlags.Hovered) != 0) {
                dWid = 2.0;
                dThick = 1.5;
                MainColor = Color.OrangeRed;
                TopColor = Color.OrangeRed;
                BackColor = Color.FromArgb(200, MainColor);
                BotColor = Color.FromArgb(200, TopColor);
            }
            else {
                MainColor = Color.OrangeRed;
                TopColor = Color.DarkOrange;
                BackColor = Color.FromArgb(200, MainColor);
                BotColor = Color.FromArgb(200, TopColor);
            }

            C2DPoint ptRodChord = m_ptBotStart - m_ptTopStart;
            double dChordLenSqr = ptRodChord.Norm2;
            double dChordLen = Math.Sqrt(dChordLenSqr);
            // The rod spans the chord from top start to bottom start plus Thick out of the plane:
            // a chord of 3 with Thick 4 gives dRodLen 5 and a tilt of atan2(4, 3) ≈ 0.93 rad.
            double dRodLen = Math.Sqrt(dChordLenSqr + Thick * Thick);
            double dRodAngle, dTiltAngle = Math.Atan2(Thick, dChordLen);
            // A near-zero chord has no direction, so the rod is not turned about z.
            if (dChordLen > 0.00001) {
                dRodAngle = Math.Atan2(ptRodChord.dY, ptRodChord.dX); // [-pi,pi)
            }
            else {
                dRodAngle = 0.0;
            }

            OGL.glPushMatrix();
            OGL.glColor4ub(MainColor.R, MainColor.G, MainColor.B, MainColor.A);
            OGL.glTranslatef(m_ptTopStart.fX, m_ptTopStart.fY, 0.0f);
            // The first rotation lines the chord up with the local y axis, along which the
            // cylinder is laid; the second tilts it by dTiltAngle.
            OGL.glRotatef((float)(180.0 / Math.PI * dRodAngle - 90.0), 0.0f, 0.0f, 1.0f);
            OGL.glRotatef((float)(180.0 / Math.PI * dTiltAngle), -1.0f, 0.0f, 0.0f);
            // The cylinder starts dThick * Thick / 2 before the top start and is dThick * Thick
            // longer than the rod, so it overhangs both ends equally; its radius scales with
            // dScale.
            OGLH.glhCylinder(0, -(float)(dThick * Thick / 2.0), 0, (float)(0.8 * dWid * dScale), (float)(dRodLen + dThick * Thick), 8);
            OGL.glPopMatrix();

            DrawSmoothRaySurface(new C2DContour(TopApprox), new C2DContour(BotApprox), Thick, BackColor, BotColor);
        }

        public override void DrawOrtho(int iProfID, CEditContext EC, uint iOGLListID, double dScale) { // iProfID: 0 - top profile, 1 - bottom profile
            double dLineWid = 1.0;
            // The marker on the profile that holds the selected start point is drawn 1.5 times
            // larger.
            if ((m_iSelItem & ItemIDFlg) == 0 && (m_iSelItem & TopLayerFlg) != 0 && iProfID == 0) {
                dLineWid = 1.5;
            }
            if ((m_iSelItem & ItemIDFlg) == 0 && (m_iSelItem & BotLayerFlg) != 0 && iProfID == 1) {
                dLineWid = 1.5;
            }

            if ((m_eFlags & (EEditFlags.Selectable | EEditFlags.Selected | EEditFlags.Hovered)) != 0) {
                OGL.glLineWidth(2.0f);
            }
            else {
                OGL.glLineWidth(1.0f);
            }
            // Grayed is checked first and overrides every other state; hovering also enlarges the
            // marker.
            if ((m_eFlags & EEditFlags.Grayed) != 0) {
                OGL.glColor4f(0.3f, 0.3f, 0.6f, 0.4f);
            }
            else if ((m_eFlags & EEditFlags.Selected) != 0) {
                OGL.glColor4f(0.7f, 0.2f, 0.1f, 1.0f);
            }
            else if ((m_eFlags & EEditFlags.Selectable) != 0) {
                OGL.glColor4f(0.7f, 0.2f, 0.1f, 0.4f);
            }
            else if ((m_eFlags & EEditFlags.Hovered) != 0) {
                OGL.glColor4f(0.7f, 0.2f, 0.1f, 0.8f);
                dLineWid = 1.5;
            }
            else {
                OGL.glColor4f(0.7f, 0.2f, 0.1f, 0.8f);
            }

            // Each profile draws only its own chord and puts the marker display list at its start
            // point, scaled by dLineWid * dScale.
            if (iProfID == 0) { // top profile
                OGL.glBegin(OGL.GL_LINE_STRIP);
                OGL.glVertex3f(m_ptTopStart.fX, m_ptTopStart.fY, 0.0f);
                OGL.glVertex3f(m_ptTopEnd.fX, m_ptTopEnd.fY, 0.0f);
                OGL.glEnd();

                OGL.glPushMatrix();
                OGL.glTranslatef(m_ptTopStart.fX, m_ptTopStart.fY, 0.0f);
                OGL.glScaled(dLineWid * dScale, dLineWid * dScale, dScale);
                OGL.glCallList(iOGLListID);
                OGL.glPopMatrix();
            }
            else {
                OGL.glBegin(OGL.GL_LINE_STRIP);
                OGL.glVertex3f(m_ptBotStart.fX, m_ptBotStart.fY, 0.0f);
                OGL.glVertex3f(m_ptBotEnd.fX, m_ptBotEnd.fY, 0.0f);
                OGL.glEnd();

                OGL.glPushMatrix();
                OGL.glTranslatef(m_ptBotStart.fX, m_ptBotStart.fY, 0.0f);
                OGL.glScaled(dLineWid * dScale, dLineWid * dScale, dScale);
                OGL.glCallList(iOGLListID);
                OGL.glPopMatrix();
            }
        }

        public override string GetStatusText() {
            // Converting to decimal before rounding gives exactly three decimals in the text.
            double dTopLengthMm = (m_ptTopEnd - m_ptTopStart).Norm;
            double dBottomLengthMm = (m_ptBotEnd - m_ptBotStart).Norm;
            decimal TopLength = Math.Round(Convert.ToDecimal(dTopLengthMm), 3);
            decimal BottomLength = Math.Round(Convert.ToDecimal(dBottomLengthMm), 3);
            return string.Format("Lead-in, length (top/bottom) {0}/{1} mm", TopLength, BottomLength);
        }
        #endregion
    }
}
