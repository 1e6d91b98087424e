/*
 * Builds and edits a corner loop hint. Each layer's loop shape is a list of points relative to the
 * link's point, made by LoopPts from that layer's two unit tangents and a shared size. GenLoopPts
 * rebuilds both lists and invalidates the cached approximation, and every size change goes through
 * it, whether from the template, from loading or from dragging the edit point. ApproximateHintPath
 * turns the point lists into paired line segments for the base class's ray saving and the
 * perspective view. DrawOrtho draws the points directly.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using OpenGL;
using Geometry;
using GalnoNix;


namespace Easy3DDesigner {
    // Corner loop, a run hint: at a link the wire runs on past the corner along the incoming
    // tangent, turns round on an arc and comes back into the corner along the outgoing tangent.
    // The loop starts and ends at the link's point, on both layers.
    public class CLoopHint : CBurnHint {
        public C2DPoint m_ptTan2;           // outgoing tangent (m_ptTangent is the incoming one), top layer
        public C2DPoint m_ptBotTangent;     // incoming tangent, bottom layer
        public C2DPoint m_ptBotTan2;        // outgoing tangent, bottom layer
        public C2DPoint m_ptTopPos;         // the link's top point
        public C2DPoint m_ptBotPos;         // the link's bottom point
        public double   m_dSize;            // the loop's size (the run past the corner)
        public List<C2DPoint> m_TopLoop;    // loop points relative to m_ptTopPos
        public List<C2DPoint> m_BotLoop;    // loop points relative to m_ptBotPos

        //-------------------------------------------------------------------------------
        public CLoopHint(CEasy3DWpc Wpc) : base(Wpc) {
            m_eType = EBurnHintType.Loop;
            // Stays Unused until CreateFromTemplate copies the place's direction or a stream load
            // reads the stored value.
            m_eOri = ESectionOri.Unused;

            m_ptTan2       = new C2DPoint(1, 0);
            m_ptBotTangent = new C2DPoint(1, 0);
            m_ptBotTan2    = new C2DPoint(1, 0);
            m_ptTopPos     = new C2DPoint(0, 0);
            m_ptBotPos     = new C2DPoint(0, 0);
            m_dSize        = 10.0;
            m_TopLoop      = new List<C2DPoint>();
            m_BotLoop      = new List<C2DPoint>();
        }
        //-------------------------------------------------------------------------------
        // Loop of one layer: corner, size*T1, an arc of radius size about size*(T1-T2) on the
        // side away from the corner, -size*T2, corner.
        private static List<C2DPoint> LoopPts(C2DPoint T1, C2DPoint T2, double dSize) {
            // Eight arc steps give nine arc points. With the two corner points, every loop has 11
            // points and so 10 segments on each layer.
            const int iArcPts = 8;
            List<C2DPoint> Pts = new List<C2DPoint>();
            // Example with T1 (0,-1), T2 (1,0) and size 10: the center is (-10,-10) and the arc
            // runs from (0,-10) to (-10,0). The direct 90° arc would bend toward the corner's
            // side, so the checks below switch it to the 270° arc round the far side.
            C2DPoint Center = dSize * (T1 - T2);
            C2DPoint From = dSize * T2;         // arc start, relative to the center
            C2DPoint To = -dSize * T1;          // arc end, relative to the center
            double dA0 = From.Angle;
            double dSweep = To.Angle - dA0;
            while (dSweep <= 0) dSweep += CConst.c2PI;
            // When T1 equals T2, the center is the corner itself and has no direction, so the
            // arc's start angle is used instead.
            double dAway = Center.IsZero() ? dA0 : Center.Angle;
            double dToAway = dAway - dA0;
            while (dToAway < 0) dToAway += CConst.c2PI;
            // If the away direction lies beyond the counter-clockwise sweep, the arc runs
            // clockwise instead, by the sweep minus 2π.
            if (dToAway > dSweep)               // the arc must pass the side away from the corner
                dSweep -= CConst.c2PI;

            // Point 0 and the last point are the corner, and point 1, the first arc point, lies at
            // size*T1.
            Pts.Add(new C2DPoint(0, 0));
            for (int i = 0; i <= iArcPts; i++) {
                double dA = dA0 + dSweep * i / iArcPts;
                Pts.Add(new C2DPoint(Center.dX + dSize * Math.Cos(dA), Center.dY + dSize * Math.Sin(dA)));
            }
            Pts.Add(new C2DPoint(0, 0));
            return Pts;
        }
        //-------------------------------------------------------------------------------
        public void GenLoopPts(double dSize) {
            m_dSize = dSize;
            // Tangents are normalised before use so that the size alone sets the loop's extent,
            // whatever length the tangents were given.
            C2DPoint T1 = m_ptTangent.Duplicate(), T2 = m_ptTan2.Duplicate();
            C2DPoint B1 = m_ptBotTangent.Duplicate(), B2 = m_ptBotTan2.Duplicate();
            T1.Normalize(); T2.Normalize(); B1.Normalize(); B2.Normalize();
            m_TopLoop = LoopPts(T1, T2, dSize);
            m_BotLoop = LoopPts(B1, B2, dSize);
            // The segment cache is stale once the points change, so it is cleared for the next
            // TopApprox or BotApprox read.
            Invalidate();
        }
        //-------------------------------------------------------------------------------
        public override CBurnHint CreateFromTemplate(CSelectRec Place, CEasy3DWpc Wpc) {
            // Called on the template: the new loop takes the template's size, but the link's
            // points and each layer's own contour tangents.
            CLoopHint TmpHint = new CLoopHint(Wpc);
            C2DPoint T1, T2;

            TmpHint.m_ptTopPos.Assign(Place.m_Link.m_TopPt.m_ptPos);
            TmpHint.m_ptBotPos.Assign(Place.m_Link.m_BotPt.m_ptPos);
            TmpHint.m_eOri = Place.m_eDir;

            // the loop is turned to the contour's tangents at the link, on each layer
            CCustom2DContour TC = Wpc.m_TopProfile.GetContourByID(Place.m_Link.m_TopPt.m_iContourInd);
            // If a layer's contour gives no tangents, that layer keeps the constructor's default
            // directions.
            if (TC.GetTangents(Place.m_Link.m_TopPt, out T1, out T2)) {
                TmpHint.m_ptTangent = T1;
                TmpHint.m_ptTan2 = T2;
            }
            CCustom2DContour BC = Wpc.m_BotProfile.GetContourByID(Place.m_Link.m_BotPt.m_iContourInd);
            if (BC.GetTangents(Place.m_Link.m_BotPt, out T1, out T2)) {
                TmpHint.m_ptBotTangent = T1;
                TmpHint.m_ptBotTan2 = T2;
            }
            TmpHint.GenLoopPts(m_dSize);
            return TmpHint;
        }
        //-------------------------------------------------------------------------------
        public override EWRRResult SaveInternals(BinaryWriter W) {
            // Stored after the base header in this order, and LoadInternals reads the same order.
            // The loop points are not stored; they are rebuilt from these values.
            m_ptTan2.Save(W);
            m_ptBotTangent.Save(W);
            m_ptBotTan2.Save(W);
            m_ptTopPos.Save(W);
            m_ptBotPos.Save(W);
            W.Write(m_dSize);
            return EWRRResult.OK;
        }
        //-------------------------------------------------------------------------------
        public override EWRRResult LoadInternals(BinaryReader R) {
            m_ptTan2.Load(R);
            m_ptBotTangent.Load(R);
            m_ptBotTan2.Load(R);
            m_ptTopPos.Load(R);
            m_ptBotPos.Load(R);
            // Reading the size last and passing it to GenLoopPts rebuilds both loops and
            // invalidates the cache in one step.
            GenLoopPts(R.ReadDouble());
            return EWRRResult.OK;
        }
        //-------------------------------------------------------------------------------
        // The edit point is the end of the run past the corner (loop point 1); moving it sets the
        // loop's size on both layers.
        public override int GetNearestEditPt(C2DPoint Pt, int iLayer, out double dDist) {
            // Layer 0 is the top and layer 1 the bottom. Each has exactly one edit point, so that
            // point is always the nearest and its distance is returned as is. Other layers fall
            // back to the base result.
            if (iLayer == 0) {
                dDist = (Pt - GetEditPtCoord(TopLayerFlg)).Norm;
                return TopLayerFlg;
            } else if (iLayer == 1) {
                dDist = (Pt - GetEditPtCoord(BotLayerFlg)).Norm;
                return BotLayerFlg;
            }
            return base.GetNearestEditPt(Pt, iLayer, out dDist);
        }
        //-------------------------------------------------------------------------------
        public override C2DPoint GetEditPtCoord(int iEditPt) {
            // Only a bare layer-flag id is accepted. Reading point 1 needs GenLoopPts to have run,
            // which CreateFromTemplate and LoadInternals both do.
            if ((iEditPt & ItemIDFlg) == 0) {
                if ((iEditPt & TopLayerFlg) != 0)
                    return m_ptTopPos + m_TopLoop[1];
                if ((iEditPt & BotLayerFlg) != 0)
                    return m_ptBotPos + m_BotLoop[1];
            }
            return base.GetEditPtCoord(iEditPt);
        }
        //-------------------------------------------------------------------------------
        public override bool MoveEditPtTo(int iEditPt, C2DPoint ptNew) {
            if ((iEditPt & ItemIDFlg) != 0)
                return false;
            C2DPoint Pos;
            if ((iEditPt & TopLayerFlg) != 0)
                Pos = m_ptTopPos;
            else if ((iEditPt & BotLayerFlg) != 0)
                Pos = m_ptBotPos;
            else
                return false;
            // The new size is the distance from the link's point on the dragged layer, and it is
            // applied to both layers. For example, a link at (0,0) dragged to (3,4) gives 5. A
            // zero distance is refused and nothing changes.
            double dSize = (ptNew - Pos).Norm;
            if (Geometry.Geometry.IsZero(dSize))
                return false;
            GenLoopPts(dSize);
            return true;
        }
        //-------------------------------------------------------------------------------
        // One line segment per pair of loop points, the same count on both layers.
        public override void ApproximateHintPath() {
            m_TopApprox.Clear();
            m_BotApprox.Clear();
            // Each segment starts at absolute point i-1 and carries the offset to point i; 11
            // points give 10 segments per layer.
            for (int i = 1; i < m_TopLoop.Count; i++) {
                m_TopApprox.Add(new C2DLineSegment(m_ptTopPos + m_TopLoop[i - 1], m_TopLoop[i] - m_TopLoop[i - 1]));
                m_BotApprox.Add(new C2DLineSegment(m_ptBotPos + m_BotLoop[i - 1], m_BotLoop[i] - m_BotLoop[i - 1]));
            }
            m_bApproxFlag = true;
        }
        //-------------------------------------------------------------------------------
        public override void DrawPersp(double dScale) {
            Color clTop, clBot;
            // The two colours are the start and end of the gradient along the loop's path, not
            // separate colours for each layer.
            if ((m_eFlags & EEditFlags.Selected) != 0) {
                clTop = Color.OrangeRed;
                clBot = Color.DimGray;
            } else if ((m_eFlags & (EEditFlags.Selectable | EEditFlags.Hovered)) != 0) {
                clTop = Color.FromArgb(200, Color.Tan);
                clBot = Color.FromArgb(200, Color.Tan);
            } else {
                clTop = Color.FromArgb(200, Color.DarkRed);
                clBot = Color.FromArgb(200, Color.DarkGray);
            }
            DrawSmoothRaySurface(new C2DContour(TopApprox), new C2DContour(BotApprox), Thick, clTop, clBot);
        }
        //-------------------------------------------------------------------------------
        public override void DrawOrtho(int iProfID, CEditContext EC, uint iOGLListID, double dScale) {
            Color clR;
            double dScaleMov = 1;

            // Enlarges the edit-point marker when the selected item is this view's layer edit
            // point: the top on profile 0, the bottom on profile 1.
            if ((m_iSelItem & ItemIDFlg) == 0 &&
                (((m_iSelItem & TopLayerFlg) != 0 && iProfID == 0) || ((m_iSelItem & BotLayerFlg) != 0 && iProfID == 1)))
                dScaleMov = 1.5;
            if ((m_eFlags & (EEditFlags.Selectable | EEditFlags.Selected | EEditFlags.Hovered)) != 0)
                OGL.glLineWidth(2);
            else
                OGL.glLineWidth(1);

            // Grayed wins over the other flags, then Selected, Selectable and Hovered in that
            // order; only Hovered also enlarges the marker.
            if ((m_eFlags & EEditFlags.Grayed) != 0)
                clR = Color.FromArgb(102, 76, 76, 153);
            else if ((m_eFlags & EEditFlags.Selected) != 0)
                clR = Color.FromArgb(255, 178, 51, 25);
            else if ((m_eFlags & EEditFlags.Selectable) != 0)
                clR = Color.FromArgb(204, 150, 25, 0);
            else if ((m_eFlags & EEditFlags.Hovered) != 0) {
                clR = Color.FromArgb(224, 178, 51, 25);
                dScaleMov = 1.5;
            } else
                clR = Color.FromArgb(204, 178, 51, 25);

            // Profile 0 shows the top layer; any other id shows the bottom.
            C2DPoint Pos = iProfID == 0 ? m_ptTopPos : m_ptBotPos;
            List<C2DPoint> Loop = iProfID == 0 ? m_TopLoop : m_BotLoop;
            OGL.glColor4ub(clR.R, clR.G, clR.B, clR.A);
            OGL.glBegin(OGL.GL_LINE_STRIP);
            foreach (C2DPoint P in Loop)
                OGL.glVertex3f((float)(Pos.dX + P.dX), (float)(Pos.dY + P.dY), 0);
            OGL.glEnd();
            // The marker is the display list drawn at the edit point, scaled by dScale and, when
            // enlarged, by a further 1.5 in X and Y.
            C2DPoint EditPt = GetEditPtCoord(iProfID == 0 ? TopLayerFlg : BotLayerFlg);
            OGL.glPushMatrix();
                OGL.glTranslatef(EditPt.fX, EditPt.fY, 0);
                OGL.glScaled(dScaleMov * dScale, dScaleMov * dScale, dScale);
                OGL.glCallList(iOGLListID);
            OGL.glPopMatrix();
        }
        //-------------------------------------------------------------------------------
        public override string GetStatusText() {
            // The size is rounded to three decimals for display.
            return String.Format("Corner loop, size {0} mm", Math.Round(Convert.ToDecimal(m_dSize), 3));
        }
    }
}
