/*
 * Base type for burn hints, each described by two parallel segment lists, one for the top layer
 * and one for the bottom, whose entries at the same index form one ray of the cut.
 * ApproximateHintPath fills the lists lazily when TopApprox or BotApprox is read, and they stay
 * cached until Invalidate. Save writes a fixed header and then SaveInternals. CreateFromStream
 * reads that header back, picks the subclass from the type and lets LoadInternals read the rest,
 * while SaveEndMark writes a header that loads as a typeless hint. The drawing helpers build
 * surfaces between the layers, with the top at z = 0 and the bottom at z = -Thick.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;			// for .Last
using OpenGL;
using GalnoNix;
using Geometry;


namespace Easy3DDesigner {
    public class CBurnHint {
        /// <summary>
        /// The two layer flags are bits 16 and 17 of an edit-point id, and ItemIDFlg holds every
        /// other bit, so (id &amp; ItemIDFlg) == 0 means the id carries layer flags only. For
        /// example, 0x00010000 &amp; 0xFFFCFFFF is 0, while 0x00010001 leaves bit 0 set.
        /// </summary>
        public const int TopLayerFlg = 0x00010000;
        public const int BotLayerFlg = 0x00020000;
        public const int ItemIDFlg   = unchecked((int)0xFFFCFFFF);

        /// <summary>
        /// Set by each subclass constructor. Save writes it and CreateFromStream uses it to choose
        /// the subclass, with Unknown also serving as the end-mark type.
        /// </summary>
        protected EBurnHintType	m_eType;
        public ESectionOri		m_eOri;		// od brehu vzhledem k odpalu drtu
        public CEasy3DWpc		m_Wpc;
        public C2DPoint         m_ptTangent;    // dir of surface in connection point
        public EEditFlags       m_eFlags;
        /// <summary>
        /// Edit-point id currently selected, built from the layer flags above; -1 means nothing is
        /// selected.
        /// </summary>
        public int              m_iSelItem;
        /// <summary>
        /// True while m_TopApprox and m_BotApprox hold a current approximation. Invalidate clears
        /// it and ApproximateHintPath sets it.
        /// </summary>
        public bool             m_bApproxFlag;

        /// <summary>
        /// Entry i of the top list and entry i of the bottom list are the two layer ends of the
        /// same stretch. Both lists must keep the same count, because SaveRays and the drawing code
        /// walk them with one index.
        /// </summary>
        protected List<C2DSegment>	m_TopApprox;
        protected List<C2DSegment>	m_BotApprox;

        //-------------------------------------------------------------------------------
        public CBurnHint(CEasy3DWpc Wpc) {
            m_eType = EBurnHintType.Unknown;
            m_eOri = ESectionOri.Undetermined;
            m_Wpc = Wpc;

            // Placeholder direction until a subclass, a template or a loaded stream sets the real
            // tangent.
            m_ptTangent = new C2DPoint(1, 1);
            m_eFlags    = EEditFlags.None;
            m_iSelItem  = -1;
            m_bApproxFlag = false;

            m_TopApprox = new List<C2DSegment>();
            m_BotApprox = new List<C2DSegment>();
        }
        //-------------------------------------------------------------------------------
        public void Invalidate() {
            // Drops the cached approximation so the next read of TopApprox or BotApprox recomputes
            // it; call this after any change to the data the approximation is built from.
            m_bApproxFlag = false;
            m_TopApprox.Clear();
            m_BotApprox.Clear();
        }
        //-------------------------------------------------------------------------------
        public virtual bool IsStartHint() {
            return false;
        }
        //-------------------------------------------------------------------------------
        public virtual bool IsEndHint() {
            return false;
        }
        /// <summary>
        /// True for a hint that starts or ends a section; SaveRays writes such hints in stored
        /// order even for ESectionOri.Opposite.
        /// </summary>
        public bool IsSectionTerminator() {
            return IsStartHint() || IsEndHint();
        }
        //-------------------------------------------------------------------------------
        public virtual CBurnHint CreateFromTemplate(CSelectRec Place, CEasy3DWpc Wpc) {
            // The base has no template shape and returns null. A subclass override builds a new
            // hint of its own kind at the given place, using the called object only as a template.
            return null;
        }
        //-------------------------------------------------------------------------------
        public double GetRayLength(C2DPoint ptTop, C2DPoint ptBot) {
            // Length of the straight wire between a top point at z = 0 and a bottom point at z =
            // -Thick, combining the planar offset with the thickness. For example, top (3,0),
            // bottom (0,0) and Thick 4 give sqrt(9 + 16) = 5.
            C2DPoint Diff = ptTop - ptBot;
            double RelLength2 = Diff.dX * Diff.dX + Diff.dY * Diff.dY;
            return Math.Sqrt(RelLength2 + Thick*Thick);
        }
        //-------------------------------------------------------------------------------
        public double Thick {
            // Read from the workpiece on each access, so every hint of one workpiece uses the same
            // thickness.
            get { return m_Wpc.m_dThick; }
        }
        //-------------------------------------------------------------------------------
        public EBurnHintType HintType {
            get { return m_eType; }
        }
        //-------------------------------------------------------------------------------
        public List<C2DSegment> TopApprox {
            get { 
                // Lazy rebuild: the first read after construction or Invalidate calls the virtual
                // ApproximateHintPath, which must set m_bApproxFlag or every later read
                // recomputes.
                if (!m_bApproxFlag) {
                    ApproximateHintPath();
                }
                return m_TopApprox; 
            } 
        }
        //-------------------------------------------------------------------------------
        public List<C2DSegment> BotApprox {
            get { 
                if (!m_bApproxFlag) {
                    ApproximateHintPath();
                }
                return m_BotApprox; 
            } 
        }
        //-------------------------------------------------------------------------------
        public virtual void SetThickness(double dThick) {
        }
        //-------------------------------------------------------------------------------
        public static EWRRResult SaveEndMark(BinaryWriter W) {
            // The end mark is a header with both ints at int.MinValue and type Unknown, which is
            // exactly the combination CreateFromStream checks for. No orientation, tangent or
            // internals follow it.
            W.Write(int.MinValue);
            W.Write(int.MinValue);
            W.Write((int)EBurnHintType.Unknown);
            return EWRRResult.OK;
        }
        //-------------------------------------------------------------------------------
        public EWRRResult Save(BinaryWriter W, int iTopC, int iLinkInd) {
            // Header order is iTopC, iLinkInd, type, orientation, tangent, then the subclass data.
            // CreateFromStream reads in the same order, so both must change together. iTopC and
            // iLinkInd come from the caller and are only passed back out on load.
            W.Write(iTopC);
            W.Write(iLinkInd);
            W.Write((int)m_eType);
            W.Write((int)m_eOri);
            m_ptTangent.Save(W);
            return SaveInternals(W);
        }
        //. Default version doesn't save anything. Override as needed
        //-------------------------------------------------------------------------------
        public virtual EWRRResult SaveInternals(BinaryWriter W) {
            return EWRRResult.OK;
        }
        //-------------------------------------------------------------------------------
        public EWRRResult SaveRays(BinaryWriter W, ESectionOri Ori) {
            // Writes the rays of the approximation as CDataSezPrvku records: field 4 holds the
            // thickness, and fields 0 to 3 hold the top and bottom points of one ray.
            List<C2DSegment> TopSegs, BotSegs;
            C2DSegment TopS, BotS;
            CDataSezPrvku Record = new CDataSezPrvku();

            // For a hint that neither starts nor ends a section, the Opposite orientation reverses
            // both layers' paths through RevertPathOrder before writing. Terminating hints and
            // other orientations are written in stored order.
            if (!IsSectionTerminator() && Ori == ESectionOri.Opposite) {
                C2DContour TopR = new C2DContour(new C2DContour(TopApprox));
                C2DContour BotR = new C2DContour(new C2DContour(BotApprox));
                TopR.RevertPathOrder();
                BotR.RevertPathOrder();
                TopSegs = TopR.m_Segs;
                BotSegs = BotR.m_Segs;
            } else {
                TopSegs = TopApprox;
                BotSegs = BotApprox;
            }

            //...iThickens
            Record.wr[4] = Thick;
            //...rays
            for (int i=0; i<TopSegs.Count; i++) {
                TopS = TopSegs[i];
                BotS = BotSegs[i];

                Record.wr[0] = TopS.StartPt.dX;
                Record.wr[1] = TopS.StartPt.dY;
                Record.wr[2] = BotS.StartPt.dX;
                Record.wr[3] = BotS.StartPt.dY;
                Record.Write(W);
            }
            //...final point
            if (TopSegs.Count > 0) {
                TopS = TopSegs.Last();
                BotS = BotSegs.Last();
                Record.wr[0] = TopS.EndPt.dX;
                Record.wr[1] = TopS.EndPt.dY;
                Record.wr[2] = BotS.EndPt.dX;
                Record.wr[3] = BotS.EndPt.dY;
                Record.Write(W);
            }

            return EWRRResult.OK;
        }
        //-------------------------------------------------------------------------------
        public static CBurnHint CreateFromStream(BinaryReader R, CEasy3DWpc Wpc, 
                                                 out int iTopC, out int iLinkInd) {
            int iType;
            CBurnHint TmpBH = null;

            // The three header ints are read before anything else so that an end mark can be told
            // apart from a real hint.
            iTopC = R.ReadInt32();
            iLinkInd = R.ReadInt32();
            iType = R.ReadInt32();

            // End mark: a bare CBurnHint with HintType Unknown is returned instead of null, so the
            // caller can tell the end of a list from a load failure.
            if (iType == (int)EBurnHintType.Unknown && iTopC == int.MinValue 
                           && iLinkInd == int.MinValue) {
                return new CBurnHint(Wpc);		// EndSectionMark
            }

            // Only TraceIn, TraceOut and Loop are known. Any other type leaves TmpBH null, and
            // null is returned without reading the rest of that record.
            switch ((EBurnHintType)iType) {
            case EBurnHintType.TraceIn:
                TmpBH = new CTraceInHint(Wpc);
                break;

            case EBurnHintType.TraceOut:
                TmpBH = new CTraceOutHint(Wpc);
                break;

            case EBurnHintType.Loop:
                TmpBH = new CLoopHint(Wpc);
                break;
            }

            if (TmpBH != null) {
                // Orientation and tangent are read here in Save's order. They override whatever
                // the subclass constructor set, before the subclass reads its own data.
                TmpBH.m_eOri = (ESectionOri) R.ReadInt32();
                TmpBH.m_ptTangent.Load(R);
                // A failed subclass read discards the half-loaded hint and reports it as null.
                if (TmpBH.LoadInternals(R) != EWRRResult.OK) {
                    TmpBH = null;
                }
            }

            return TmpBH;
        }
        //-------------------------------------------------------------------------------
        public virtual EWRRResult LoadInternals(BinaryReader R) {
            return EWRRResult.OK;
        }
        //-------------------------------------------------------------------------------
        public virtual int GetNearestEditPt(C2DPoint Pt, int iLayer, out double dDist) {
            // Base: no edit points, so the result is -1 with distance double.MaxValue.
            dDist = double.MaxValue;
            return -1;
        }
        //-------------------------------------------------------------------------------
        public virtual C2DPoint GetEditPtCoord(int iEditPt) {
            // Sentinel coordinate for an id this class does not know; subclasses fall back to it
            // for ids they do not handle.
            return new C2DPoint(double.MinValue, double.MinValue);
        }
        //-------------------------------------------------------------------------------
        public virtual bool MoveEditPtTo(int iEditPt, C2DPoint ptNew) {
            return false;
        }
        //-------------------------------------------------------------------------------
        // Ortho-drawing Utils
        //-------------------------------------------------------------------------------
        public static C2DContour ToContour(C2DPoint ptStart, C2DPoint ptEnd) {
            // Builds a one-segment contour holding the straight line from ptStart to ptEnd, stored
            // as a start plus an offset.
            C2DContour TmpContour;
            C2DLineSegment TmpLineSeg = new C2DLineSegment();
            TmpLineSeg.m_Start.Assign(ptStart);
            TmpLineSeg.m_EndOfs = ptEnd - ptStart;
            // Called once both the start and the offset are set, before the segment goes into the
            // contour.
            TmpLineSeg.UpdateInternals();
            TmpContour = new C2DContour();
            TmpContour.m_Segs.Add(TmpLineSeg);
            return TmpContour;
        }
        //-------------------------------------------------------------------------------
        protected void DrawRaySurface(C2DPoint ptTopStart, C2DPoint ptBotStart,
                                      C2DPoint ptTopEnd,   C2DPoint ptBotEnd,
                                      double dThick, Color clStart, Color clEnd) {
            // Draws the quad between the start ray (ptTopStart to ptBotStart) and the end ray as
            // two triangles, each with one flat normal.
            C2DPoint DiffTop = ptTopEnd - ptTopStart;
            C2DPoint DiffBot = ptBotEnd - ptBotStart;
            // Both layers unmoved: there is no area to draw.
            if (DiffTop.IsZero() && DiffBot.IsZero()) {
                return;
            }

            // Reference vector, crossed with each layer's direction to give that triangle's
            // normal.
            C3DPoint RefVec = new C3DPoint(0, 0, -1);

            OGL.glBegin(OGL.GL_TRIANGLES);
            // First triangle, from the top edge: top start, bottom start, top end. It is skipped
            // when the top layer does not move, leaving a single triangle, for example where rays
            // fan out from one top point.
            if (!DiffTop.IsZero()) {
                C3DPoint N1 = RefVec.VectorProduct(DiffTop);
                N1.Normalize();
                OGL.glNormal3f(N1.fX, N1.fY, N1.fZ);

                OGL.glColor4ub(clStart.R, clStart.G, clStart.B, clStart.A);
                OGL.glVertex3f(ptTopStart.fX, ptTopStart.fY, 0);
                OGL.glVertex3f(ptBotStart.fX, ptBotStart.fY, (float)-Thick);
                OGL.glColor4ub(clEnd.R, clEnd.G, clEnd.B, clEnd.A);
                OGL.glVertex3f(ptTopEnd.fX,   ptTopEnd.fY,   0);
            }
            // Second triangle, from the bottom edge: bottom end, top end, bottom start. Together
            // with the first it fills the quad.
            if (!DiffBot.IsZero()) {
                C3DPoint N2 = RefVec.VectorProduct(DiffBot);
                N2.Normalize();
                OGL.glNormal3f(N2.fX, N2.fY, N2.fZ);

                OGL.glColor4ub(clEnd.R, clEnd.G, clEnd.B, clEnd.A);
                OGL.glVertex3f(ptBotEnd.fX, ptBotEnd.fY, (float)-Thick);
                OGL.glVertex3f(ptTopEnd.fX, ptTopEnd.fY, 0);
                OGL.glColor4ub(clStart.R, clStart.G, clStart.B, clStart.A);
                OGL.glVertex3f(ptBotStart.fX, ptBotStart.fY, (float)-Thick);
            }
            OGL.glEnd();
        }
        //-------------------------------------------------------------------------------
        public static void ArrSub(float[] aDst, float[] aSrc1, float[] aSrc2) {
            // Element-wise helpers on colour arrays. The loop runs over the first source's length,
            // so aDst and any second source must be at least that long.
            for (int i=0; i<aSrc1.Length; i++)
                aDst[i] = aSrc1[i] - aSrc2[i];
        }
        //-------------------------------------------------------------------------------
        public static void ArrAdd(float[] aDst, float[] aSrc1, float[] aSrc2) {
            for (int i=0; i<aSrc1.Length; i++)
                aDst[i] = aSrc1[i] + aSrc2[i];
        }
        //-------------------------------------------------------------------------------
        public static void ArrMul(float[] aDst, float[] aSrc, double dK) {
            for (int i=0; i<aSrc.Length; i++)
                aDst[i] = (float)dK * aSrc[i];
        }
        //-------------------------------------------------------------------------------
        // Assumes both surfaces need expansion (both are regular)
        protected void DrawSmoothRayRegularSurface(C2DContour C1, C2DContour C2,
                                                   double dZ1, double dZ2,
                                                   Color clStart, Color clEnd) {
            // Fills the strip between two contours with one quad per segment pair, with C1's
            // points at height dZ1 and C2's at dZ2; C2 needs at least as many segments as C1.
            // Colour changes along C1's length from clStart to clEnd, and each vertex gets a
            // normal from the two edges meeting there. DrawSmoothRaySurface calls this only when
            // both layers have non-zero length.
            double zVS, dz;
            double dTopRayLen;

            float[] clArrayStart = new float[] {
                clStart.R/255.0f, 
                clStart.G/255.0f, 
                clStart.B/255.0f, 
                clStart.A/255.0f };
            float[] clArrayEnd = new float[] {
                clEnd.R/255.0f, 
                clEnd.G/255.0f, 
                clEnd.B/255.0f, 
                clEnd.A/255.0f };

            //...Color
            float[] clStartTmp = new float[4] { 0,0,0,0 };
            float[] clTmp      = new float[4] { 0,0,0,0 };
            float[] clInc      = new float[4] { 0,0,0,0 };
            float[] clPrevious = new float[4] { 0,0,0,0 };

            C2DSegment s1, s2;
            C3DPoint N1, N2;
            C2DPoint M1,M2;
            C3DPoint Normal;

            // zVS is the height change from C1 to C2 and dz the reverse; they are used as the z
            // parts of the start and end rays.
            zVS = dZ2 - dZ1;
            dz = dZ1 - dZ2;

            dTopRayLen = 0;

            //...store the first color
            clArrayStart.CopyTo(clStartTmp, 0);

            // clInc is the whole colour change from start to end; each segment adds a fraction of
            // it.
            ArrSub(clInc, clArrayEnd, clStartTmp);

            OGL.glBegin(OGL.GL_QUADS);

               for ( int i=0; i<C1.m_Segs.Count; i++)
               {
                    s1 = C1.m_Segs[i];
                    s2 = C2.m_Segs[i];

                    // N1 is the start ray from s1 to s2, and N2 the end ray from s2 back to s1,
                    // each with its height change.
                    N1 = new C3DPoint(s2.StartPt.dX-s1.StartPt.dX,
                                      s2.StartPt.dY-s1.StartPt.dY, zVS);

                    N2 = new C3DPoint(s1.EndPt.dX-s2.EndPt.dX,
                                      s1.EndPt.dY-s2.EndPt.dY, dz);
                    // The casts require every segment to be a C2DLineSegment; any other segment
                    // type throws InvalidCastException.
                    M1 = ((C2DLineSegment)s1).m_EndOfs;
                    M2 = ((C2DLineSegment)s2).m_EndOfs;
                    // M1 is negated so it runs from s1's end back to its start, going round the
                    // quad together with N1, M2 and N2.
                    M1 = -M1;

                    //...store the previous color
                    clStartTmp.CopyTo(clPrevious, 0);

                    dTopRayLen += s1.Length;

                    // Colour at s1's end is start + inc * (length so far / C1 length). With C1
                    // segments of 4 and 6 units, the first quad runs from 0 % to 40 % of the
                    // change and the second from 40 % to 100 %.
                    ArrMul(clTmp, clInc, dTopRayLen/C1.m_dLen);
                    ArrAdd(clStartTmp, clArrayStart, clTmp);

                    // Vertex order is s1 end, s1 start, s2 start, s2 end. End vertices take the
                    // new colour and start vertices the previous one, so neighbouring quads share
                    // colours along their common ray.
                    Normal = N2.VectorProduct(M1);
                    OGL.glColor4f(clStartTmp[0], clStartTmp[1], clStartTmp[2], clStartTmp[3]);
                    OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
                    OGL.glVertex3f(s1.EndPt.fX, s1.EndPt.fY, (float)dZ1);

                    Normal = M1.VectorProduct(N1);
                    OGL.glColor4f(clPrevious[0], clPrevious[1], clPrevious[2], clPrevious[3]);
                    OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
                    OGL.glVertex3f(s1.StartPt.fX, s1.StartPt.fY, (float)dZ1);

                    Normal = N1.VectorProduct(M2);
                    OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
                    // No colour call here: OpenGL keeps clPrevious from the vertex before.
                    OGL.glVertex3f(s2.StartPt.fX, s2.StartPt.fY, (float)dZ2);

                    Normal = M2.VectorProduct(N2);
                    OGL.glColor4f(clStartTmp[0], clStartTmp[1], clStartTmp[2], clStartTmp[3]);
                    OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
                    OGL.glVertex3f(s2.EndPt.fX, s2.EndPt.fY, (float)dZ2);
               }
            OGL.glEnd();
        }
        //-------------------------------------------------------------------------------
        // Assumes C1 surface IS singular
        protected void DrawSmoothRaySingularSurface(C2DContour C1, C2DContour C2,
                                                    double dZ1, double dZ2,
                                                    Color clStart, Color clEnd) {
            // Draws one triangle per segment, from C1's segment to C2's start point.
            // DrawSmoothRaySurface passes the layer of non-zero length as C1 and the zero-length
            // one as C2. C2 must hold at least as many segments as C1, since it is read at the
            // same index.
            double zVS, dz;
            double dTopRayLen;

            float[] clArrayStart = new float[] {
                clStart.R/255.0f, 
                clStart.G/255.0f, 
                clStart.B/255.0f, 
                clStart.A/255.0f };
            float[] clArrayEnd = new float[] {
                clEnd.R/255.0f, 
                clEnd.G/255.0f, 
                clEnd.B/255.0f, 
                clEnd.A/255.0f };

            //...Color
            float[] clStartTmp = new float[4] { 0,0,0,0 };
            float[] clTmp      = new float[4] { 0,0,0,0 };
            float[] clInc      = new float[4] { 0,0,0,0 };
            float[] clPrevious = new float[4] { 0,0,0,0 };

            C2DSegment s1, s2;
            C3DPoint N1, N2;
            C2DPoint M1;
            C3DPoint Normal;

            zVS = dZ2 - dZ1;
            dz = dZ1 - dZ2;

            dTopRayLen = 0;

            //...store the first color
            clArrayStart.CopyTo(clStartTmp, 0);

            ArrSub(clInc, clArrayEnd, clStartTmp);

            OGL.glBegin(OGL.GL_TRIANGLES);

               for ( int i=0; i<C1.m_Segs.Count; i++)
               {
                    s1 = C1.m_Segs[i];
                    s2 = C2.m_Segs[i];

                    N1 = new C3DPoint(s2.StartPt.dX-s1.StartPt.dX,
                                      s2.StartPt.dY-s1.StartPt.dY, zVS);
                      N2 = new C3DPoint(s1.EndPt.dX-s2.EndPt.dX,
                                        s1.EndPt.dY-s2.EndPt.dY, dz);
                    M1 = ((C2DLineSegment)s1).m_EndOfs;
                    M1 = -M1;

                    //...store the previous color
                    clStartTmp.CopyTo(clPrevious, 0);
                    dTopRayLen += s1.Length;

                    ArrMul(clTmp, clInc, dTopRayLen/C1.m_dLen);
                    ArrAdd(clStartTmp, clArrayStart, clTmp);

                    Normal = N2.VectorProduct(M1);
                    OGL.glColor4f(clStartTmp[0],clStartTmp[1],clStartTmp[2],clStartTmp[3]);
                    OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
                    OGL.glVertex3f(s1.EndPt.fX, s1.EndPt.fY, (float)dZ1);

                    Normal = M1.VectorProduct(N1);
                    OGL.glColor4f(clPrevious[0],clPrevious[1],clPrevious[2],clPrevious[3]);
                    OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
                    OGL.glVertex3f(s1.StartPt.fX, s1.StartPt.fY, (float)dZ1);

                    // The C2 vertex takes the new colour, matching C1's end vertex of the same
                    // step.
                    Normal = N1.VectorProduct(N2);
                    OGL.glColor4f(clStartTmp[0],clStartTmp[1],clStartTmp[2],clStartTmp[3]);
                    OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
                    OGL.glVertex3f(s2.StartPt.fX, s2.StartPt.fY, (float)dZ2);

                   }
               OGL.glEnd();
        }
        //-------------------------------------------------------------------------------
        protected void DrawSmoothRaySurface(C2DContour TopC, C2DContour BotC,
                                            double dThick, Color clStart, Color clEnd) {
            // Chooses the surface builder by which layer lengths are zero: nothing is drawn if
            // both are, a triangle strip led by the moving layer if one is, and quads otherwise.
            double dTopLen = TopC.EvalLength();
            double dBotLen = BotC.EvalLength();

            if (Geometry.Geometry.IsZero(dTopLen)) {
                if (Geometry.Geometry.IsZero(dBotLen)) {
                    return;
                }
                // The top has zero length, so the bottom contour leads at z = -dThick and the top
                // follows at z = 0.
                DrawSmoothRaySingularSurface(BotC, TopC, -dThick, 0, clStart, clEnd);
            } else if (Geometry.Geometry.IsZero(dBotLen)) {
                DrawSmoothRaySingularSurface(TopC, BotC, 0, -dThick, clStart, clEnd);
            } else {
                DrawSmoothRayRegularSurface(TopC, BotC, 0, -dThick, clStart, clEnd);
            }
        }
        //-------------------------------------------------------------------------------
        public virtual void ApproximateHintPath() {
            // The base approximation is empty but still marks the cache valid, so the getters do
            // not call this again until Invalidate.
            m_TopApprox.Clear();
            m_BotApprox.Clear();
            m_bApproxFlag = true;
        }
        //-------------------------------------------------------------------------------
        public virtual void DrawPersp(double dScale) {
        }
        //-------------------------------------------------------------------------------
        public virtual void DrawOrtho(int iProfID, CEditContext EC, uint iOGLListID, double dScale) {
        }
        //-------------------------------------------------------------------------------
        public virtual string GetStatusText() {
            return "Generic burn hint. (Should not be used)";
        }
    }
}
