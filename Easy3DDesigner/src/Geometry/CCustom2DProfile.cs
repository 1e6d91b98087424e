/*
 * Holds one outer contour and a list of hole contours, and forwards its geometric, persistence,
 * drawing and match-point operations to every contour, outline before holes except in Load and
 * Save. Match points carry a contour index, -1 for the outline and the hole position otherwise,
 * and AddMatchPoint and DeleteMatchPoint route by it. m_Parent links this profile to its top or
 * bottom sibling, and Load must read back exactly the sequence Save writes.
 */
using System;
using System.IO;

namespace Geometry {
    public class CCustom2DProfile : C2DProfile {

        #region Construction, access
        /// <summary>
        /// Starts detached: m_Parent stays null until a caller sets it, and GetOppositeProfile and
        /// UpdateMatchPtFlags read it, so set it before using them.
        /// </summary>
        public CCustom2DProfile(int iID) {
            m_Parent = null;
            m_iID = iID;
            m_dMaxDelta = 0.1;
            m_HoverSeg = null;
            m_SuggestMatchPt = null;
            m_LinkPt = null;
        }

        /// <summary>
        /// Casts the base outline, so the result is null if that object is not a CCustom2DContour;
        /// the forwarding methods rely on contours coming from CreateContour.
        /// </summary>
        public CCustom2DContour Outline {
            get {
                return m_Outline as CCustom2DContour;
            }
        }

        /// <summary>
        /// Indexes m_Holes with no range check, unlike GetContourByID.
        /// </summary>
        public CCustom2DContour Holes(int iInd) {
            return m_Holes[iInd] as CCustom2DContour;
        }
        #endregion

        #region Members
        public Easy3DDesigner.CEasy3DWpc m_Parent;
        public int m_iID;
        public double m_dMaxDelta;

        public C2DSegment m_HoverSeg;

        public CMatchPoint m_SuggestMatchPt;
        public CMatchPoint m_LinkPt;
        #endregion

        #region Operations
        /// <summary>
        /// Factory override: contours built through it are the custom type and hold a
        /// back-reference to this profile.
        /// </summary>
        public override C2DContour CreateContour() {
            return new CCustom2DContour { m_Parent = this };
        }

        /// <summary>
        /// Only ID 0 counts as the top profile; every other ID returns the parent's top profile.
        /// </summary>
        public CCustom2DProfile GetOppositeProfile() {
            if (m_iID == 0) { // Top profile
                return m_Parent.m_BotProfile;
            }
            else {
                return m_Parent.m_TopProfile;
            }
        }

        /// <summary>
        /// Contour IDs are -1 for the outline and 0 to Count-1 for holes; with two holes, -1, 0 and
        /// 1 resolve, while 2 or -2 give null.
        /// </summary>
        public CCustom2DContour GetContourByID(int iID) {
            if (iID == -1) {
                return m_Outline as CCustom2DContour;
            }
            else if (iID >= 0 && iID < m_Holes.Count) {
                return m_Holes[iID] as CCustom2DContour;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// int.MinValue marks an unresolved source ID, kept apart from -1, which is the valid
        /// outline ID.
        /// </summary>
        public int GetLinkContourID(int iSrcContourID) {
            CCustom2DContour SrcContour = GetContourByID(iSrcContourID);
            if (SrcContour != null) {
                return SrcContour.GetLinkContourID();
            }
            else {
                return int.MinValue;
            }
        }

        /// <summary>
        /// Reads the base data, then match points in the order Save writes them: each hole in list
        /// order, then the outline. Each point's contour index is then recomputed from where it was
        /// loaded, so routing by index matches the loaded hole order.
        /// </summary>
        public GalnoNix.EWRRResult Load(BinaryReader R) {
            GalnoNix.EWRRResult Result = LoadV1_00(R);
            foreach (CCustom2DContour SubCtr in m_Holes) {
                SubCtr.LoadMatchingPoints(R);
            }
            Outline.LoadMatchingPoints(R);
            foreach (CMatchPoint MPt in Outline.m_MatchPts) {
                MPt.m_iContourInd = -1;
            }
            for (int I = 0; I < m_Holes.Count; I++) {
                foreach (CMatchPoint MPt in Holes(I).m_MatchPts) {
                    MPt.m_iContourInd = I;
                }
            }
            return Result;
        }

        /// <summary>
        /// Any change to this write order must be mirrored in Load, which reads holes before the
        /// outline.
        /// </summary>
        public GalnoNix.EWRRResult Save(BinaryWriter W) {
            GalnoNix.EWRRResult Result = SaveV1_00(W);
            foreach (CCustom2DContour SubCtr in m_Holes) {
                SubCtr.SaveMatchingPoints(W);
            }
            Outline.SaveMatchingPoints(W);
            return Result;
        }

        public void Move(C2DPoint ptOffset) {
            Outline.Move(ptOffset);
            foreach (CCustom2DContour SubCtr in m_Holes) {
                SubCtr.Move(ptOffset);
            }
        }

        public void Rotate(C2DPoint ptOrig, double dRotAngle) {
            Outline.Rotate(ptOrig, dRotAngle);
            foreach (CCustom2DContour SubCtr in m_Holes) {
                SubCtr.Rotate(ptOrig, dRotAngle);
            }
        }

        public void SetPrecision(double dMaxDelta) {
            m_dMaxDelta = dMaxDelta;
            Outline.SetPrecision(dMaxDelta);
            foreach (CCustom2DContour SubCtr in m_Holes) {
                SubCtr.SetPrecision(dMaxDelta);
            }
        }

        public void CustomApprox() {
            Outline.CustomApprox();
            foreach (CCustom2DContour SubCtr in m_Holes) {
                SubCtr.CustomApprox();
            }
        }

        /// <summary>
        /// Normalises winding so the outline ends with non-negative orientation and holes with
        /// non-positive; a zero orientation is left unchanged in both cases.
        /// </summary>
        public void OrientContours() {
            if (m_Outline.GetClosedCurveOrientation() < 0) {
                // Reversing invalidates the cached approximation and orientation, so both are
                // reset right after.
                m_Outline.RevertPathOrder();
                (m_Outline as CCustom2DContour).m_Approx.Clear();
                (m_Outline as CCustom2DContour).EvalOrientation();
            }
            foreach (CCustom2DContour SubCtr in m_Holes) {
                if (SubCtr.GetClosedCurveOrientation() > 0) {
                    SubCtr.RevertPathOrder();
                    SubCtr.m_Approx.Clear();
                    SubCtr.EvalOrientation();
                }
            }
        }

        /// <summary>
        /// Starts from the outline's nearest point and replaces it only when a hole is strictly
        /// closer, so ties keep the earlier contour's point; dDist returns the winning distance.
        /// </summary>
        public CMatchPoint GetNearestMatchPt(C2DPoint Pt, out double dDist) {
            double dSubDist;
            CMatchPoint NearestMatchPt = Outline.GetNearestMatchPt(Pt, out dDist);
            for (int I = 0; I < m_Holes.Count; I++) {
                CMatchPoint SubMatchPt = Holes(I).GetNearestMatchPt(Pt, out dSubDist);
                if (dSubDist < dDist) {
                    dDist = dSubDist;
                    NearestMatchPt = SubMatchPt;
                }
            }
            return NearestMatchPt;
        }

        /// <summary>
        /// Holes get their list position as contour index here; the outline's points keep whatever
        /// index they had.
        /// </summary>
        public void GenSystemMatchPts() {
            Outline.GenSystemMatchPts();
            for (int I = 0; I < m_Holes.Count; I++) {
                Holes(I).GenSystemMatchPts();
                foreach (CMatchPoint MPt in Holes(I).m_MatchPts) MPt.m_iContourInd = I;
            }
        }

        /// <summary>
        /// A null point or an index outside -1 to Count-1 returns -1 with AddedMPt null; otherwise
        /// the contour's own result and added point are passed back.
        /// </summary>
        public int AddMatchPoint(CMatchPoint NewMatchPt, out CMatchPoint AddedMPt) {
            AddedMPt = null;
            if (NewMatchPt == null) {
                return -1;
            }
            else if (NewMatchPt.m_iContourInd == -1) {
                return Outline.AddMatchPoint(NewMatchPt, out AddedMPt);
            }
            else if (NewMatchPt.m_iContourInd >= 0 && NewMatchPt.m_iContourInd < m_Holes.Count) {
                return Holes(NewMatchPt.m_iContourInd).AddMatchPoint(NewMatchPt, out AddedMPt);
            }
            else {
                return -1;
            }
        }

        /// <summary>
        /// Same routing as AddMatchPoint; false for a null point or an unknown contour index.
        /// </summary>
        public bool DeleteMatchPoint(CMatchPoint DelMatchPt) {
            if (DelMatchPt == null) {
                return false;
            }
            else if (DelMatchPt.m_iContourInd == -1) {
                return Outline.DeleteMatchPoint(DelMatchPt);
            }
            else if (DelMatchPt.m_iContourInd >= 0 && DelMatchPt.m_iContourInd < m_Holes.Count) {
                return Holes(DelMatchPt.m_iContourInd).DeleteMatchPoint(DelMatchPt);
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Empties the point lists but leaves m_MPtLinks as they are; ClearAllLinks drops those
        /// separately.
        /// </summary>
        public void ClearAllMatchPoints() {
            Outline.m_MatchPts.Clear();
            foreach (CCustom2DContour Contour in m_Holes) {
                Contour.m_MatchPts.Clear();
            }
        }

        public void UpdateMatchPtFlags(Easy3DDesigner.CEditContext EC) {
            foreach (CMatchPoint MPt in Outline.m_MatchPts) {
                MPt.UpdateFlags(m_Parent, EC);
            }
            foreach (CCustom2DContour Contour in m_Holes) {
                foreach (CMatchPoint MPt in Contour.m_MatchPts) {
                    MPt.UpdateFlags(m_Parent, EC);
                }
            }
        }

        /// <summary>
        /// Stamps every match point with this profile's ID, e.g. 0 on the top profile.
        /// </summary>
        public void SetMatchPtLayer() {
            foreach (CMatchPoint MPt in Outline.m_MatchPts) {
                MPt.m_iProfID = m_iID;
            }
            foreach (CCustom2DContour Contour in m_Holes) {
                foreach (CMatchPoint MPt in Contour.m_MatchPts) {
                    MPt.m_iProfID = m_iID;
                }
            }
        }

        public void ClearAllLinks() {
            Outline.m_MPtLinks = null;
            foreach (CCustom2DContour Contour in m_Holes) {
                Contour.m_MPtLinks = null;
            }
        }

        public void DrawOrthoModel() {
            Outline.DrawOrthoModel();
            foreach (CCustom2DContour Contour in m_Holes) {
                Contour.DrawOrthoModel();
            }
        }

        public void DrawMatchPoints(Easy3DDesigner.CEditContext EC, uint iOGLListID, double dScale) {
            Outline.DrawMatchPoints(EC, iOGLListID, dScale);
            foreach (CCustom2DContour Contour in m_Holes) {
                Contour.DrawMatchPoints(EC, iOGLListID, dScale);
            }
        }
        #endregion
    }
}
