/*
 * Flattens the side wall between two planar contours at different heights into 2D cut parts,
 * splits the flat pattern where it would overlap itself, and lays the parts out without overlap.
 * CUnwrapShell.GenShell pairs each top contour with its linked bottom contour and hands each pair
 * to a CSimpleUnwrapShell. There UnwrapShellWithOverlapCheck builds matching top and bottom edge
 * chains, repeatedly finds the first strip that overlaps an earlier one, cuts off a leading part
 * and closes it into a contour. Parts within a shell are placed left to right and shells are
 * stacked toward negative Y, and only then is each shell tessellated into OpenGL surfaces. Save
 * writes the same nesting, with each list ended by an empty segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalnoNix;
using Geometry;
using OpenGL;
using System.IO;
using System.Windows;


namespace Easy3DDesigner
{
    public class CSimpleUnwrapShell
    {
        /// <summary>
        /// Closed flat contours of one shell, held in layout coordinates once AddAlignedShellPart
        /// has moved them.
        /// </summary>
        public List<C2DContour> m_Parts;
        /// <summary>
        /// Triangles of all parts; Tesselate appends to it without clearing it first.
        /// </summary>
        public OpenGLSurfaces m_OGLSurface;

        public CSimpleUnwrapShell()
        {
            m_Parts = new List<C2DContour>();
            m_OGLSurface = new OpenGLSurfaces();
        }

        public EWRRResult Save(BinaryWriter W)
        {
            foreach (C2DContour p in m_Parts)
                p.Save(W);
            // An empty segment record after the parts marks the end of the list.
            C2DSegment S = new C2DEmptySegment();
            S.ToDataSezPrvku().Write(W);
            return EWRRResult.OK;
        }

        // rozdeli rovinne rozvinuty plast na dve casti
        private C2DContour SplitShell(C2DContour TopUnwrap, C2DContour BotUnwrap, int iSplitSeg)
        {//seznamy jsou zde ZKOPIROVANY !!
            // Moves the first iSplitSeg segment pairs out of both unwrap chains into a new closed
            // part. The inputs are shortened, so the next overlap search starts at the split, and
            // the moved segments keep their unwrapped positions.
            C2DContour Top = new C2DContour();
            C2DContour Bot = new C2DContour();

            // jsou to jednoduche listy
            Top.m_Segs.AddRange(TopUnwrap.m_Segs.GetRange(0, iSplitSeg));
            Bot.m_Segs.AddRange(BotUnwrap.m_Segs.GetRange(0, iSplitSeg));

            TopUnwrap.m_Segs.RemoveRange(0, iSplitSeg);
            BotUnwrap.m_Segs.RemoveRange(0, iSplitSeg);
            return GetShellContour(Top, Bot);
        }

        // vrati pozici segmentu ve kterem je deleni
        private int GetShellSplitSeg(C2DContour TopUnwrap, C2DContour BotUnwrap, int iOverlapSeg)
        {
            int i;
            // Tl and Bl hold cumulative lengths, so Tl[k] is the length of segments 0..k.
            // iOverlapSeg must be at least 1, which GetPlanarShellOverlapSeg guarantees because
            // its search starts at 1.
            List<double> Tl = new List<double>();
            List<double> Bl = new List<double>();
            double dTopLen = 0, dBotLen = 0;
            for (i = 0; i < TopUnwrap.m_Segs.Count; i++)
            {
                dTopLen += TopUnwrap.m_Segs[i].Length;
                Tl.Add(dTopLen);
                dBotLen += BotUnwrap.m_Segs[i].Length;
                Bl.Add(dBotLen);
            }
            double dT = Tl[iOverlapSeg - 1];
            double dB = Bl[iOverlapSeg - 1];
            // If the strip before the overlap holds over 70% of both chains, the cut moves back to
            // the first boundary past half of both lengths. Example: ten top and ten bottom
            // segments of length 1 with the overlap at 8 give 8/10 > 0.7, and the scan first finds
            // Tl[5] = 6 > 5, so it returns 6 instead of 8.
            if (dT / dTopLen > 0.7 && dB / dBotLen > 0.7)
            {
                for (i = 0; i < iOverlapSeg - 1; i++)
                {
                    if (Tl[i] / dTopLen > 0.5 && Bl[i] / dBotLen > 0.5)
                        return i + 1;
                }
                // No earlier boundary passes half of both lengths, so the cut stays at the
                // overlap.
                return iOverlapSeg;
            }
            else
                return iOverlapSeg;
        }

        // vrati pozici segmentu ve kterem dochazi k preklopu
        private int GetPlanarShellOverlapSeg(C2DContour TopUnwrap, C2DContour BotUnwrap)
        {
            C2DPolygon S;
            // Adds strip polygons in order and returns the index of the first one that intersects
            // any earlier polygon, or -1 if none does; a found index is at least 1.
            List<C2DPolygon> Shell = new List<C2DPolygon>();
            S = GetPlanarShellPoly(0, TopUnwrap, BotUnwrap);
            Shell.Add(S);
            for (int i = 1; i < TopUnwrap.m_Segs.Count; i++)
            {
                S = GetPlanarShellPoly(i, TopUnwrap, BotUnwrap);
                foreach (C2DPolygon p in Shell)
                {
                    if (p.Intersects(S)) // jestli existuje prunik -> preklop
                        return i;
                }
                Shell.Add(S);
            }
            return -1;
        }

        private C2DPolygon GetPlanarShellPoly(int iNo, C2DContour TopUnwrap, C2DContour BotUnwrap)
        {
            // Polygon of strip iNo: top start, top end, bottom end, bottom start; a segment that
            // is not a line segment adds no end point, which gives a triangle.
            C2DPolygon Res = new C2DPolygon();
            C2DSegment Seg_T = TopUnwrap.m_Segs[iNo];
            C2DSegment Seg_B = BotUnwrap.m_Segs[iNo];

            Res.m_Pts.Add(Seg_T.StartPt);

            if (Seg_T is C2DLineSegment)
                Res.m_Pts.Add(Seg_T.EndPt);

            if (Seg_B is C2DLineSegment)
                Res.m_Pts.Add(Seg_B.EndPt);

            Res.m_Pts.Add(Seg_B.StartPt);

            return Res;
        }

        // Spoji konce dvou kontur segmentem LineSegment.
        private C2DContour GetShellContour(C2DContour TopUnwrap, C2DContour BotUnwrap)
        {
            int i;
            C2DContour Res = new C2DContour();

            // prida horni konturu, vyradi ret. MoveTo
            for (i = 0; i < TopUnwrap.m_Segs.Count; i++)
                if (!(TopUnwrap.m_Segs[i] is C2DMoveToSegment))
                    Res.m_Segs.Add(TopUnwrap.m_Segs[i]);

            // Closing edges: one line runs from the end of the top chain to the end of the bottom
            // chain, then the bottom chain is walked backwards with each segment reversed, and a
            // final line returns to the top start, giving a closed loop.
            C2DSegment TS, BS;
            TS = TopUnwrap.m_Segs[TopUnwrap.m_Segs.Count - 1]; // koncovy bod horni kontury
            BS = BotUnwrap.m_Segs[BotUnwrap.m_Segs.Count - 1]; // koncovy bod dolni kontury

            C2DLineSegment L = new C2DLineSegment(TS.EndPt.dX, TS.EndPt.dY, BS.EndPt.dX - TS.EndPt.dX, BS.EndPt.dY - TS.EndPt.dY);
            Res.m_Segs.Add(L);

            for (i = BotUnwrap.m_Segs.Count - 1; i >= 0; i--)
                if (!(BotUnwrap.m_Segs[i] is C2DMoveToSegment))
                {
                    // Reverse changes the segment object itself, so the bottom chain passed in is
                    // altered; afterwards BotUnwrap.m_Segs[0].EndPt is its original start point,
                    // which the final closing line relies on.
                    BotUnwrap.m_Segs[i].Reverse();
                    Res.m_Segs.Add(BotUnwrap.m_Segs[i]);
                }
            TS = TopUnwrap.m_Segs[0]; // pocatecni bod horni kontury
            BS = BotUnwrap.m_Segs[0]; // pocatecni bod dolni kontury

            L = new C2DLineSegment(BS.EndPt.dX, BS.EndPt.dY, TS.StartPt.dX - BS.EndPt.dX, TS.StartPt.dY - BS.EndPt.dY);
            Res.m_Segs.Add(L);

            return Res;
        }

        /// <summary>
        /// Lays the strip between the two approximated contours flat as a chain of triangles. The
        /// rung BasePp joins the current top and bottom points, and each new top or bottom line is
        /// rotated by the angle GetTriAngle gives for the triangle formed by the rung, the line's
        /// length and a 3D distance that uses dDeltaZ as its height. TopUnwrap gets the unrolled
        /// top edges and BotUnwrap the bottom ones, one per input segment, so their counts match.
        /// </summary>
        public bool UnwrapShell(CCustom2DContour SrcC, double dSrcZ, CCustom2DContour DstC, double dDstZ, C2DContour TopUnwrap, C2DContour BotUnwrap)
        {
            TopUnwrap.Clear();
            BotUnwrap.Clear();
            if (SrcC.m_Approx.Count != DstC.m_Approx.Count) // oba obrysy musi byt aproximovany stejnym poctem segmentu
                return false;

            C2DSegment StartSeg, EndSeg, Seg;
            C3DPoint D = new C3DPoint(0, 0, 0);
            C3DPoint P = new C3DPoint(0, 0, 0);
            double dTA, dBA;
            C2DSegment TopSeg, BotSeg;
            C2DLineSegment BasePp; // zakladna pro generaci profilu                       
            double dDeltaZ = dDstZ - dSrcZ;

            StartSeg = SrcC.m_Approx[0];  // prvni element
            EndSeg = DstC.m_Approx[0];

            D = new C3DPoint(EndSeg.StartPt.dX - StartSeg.StartPt.dX, EndSeg.StartPt.dY - StartSeg.StartPt.dY, dDeltaZ);
            // First rung: the 3D distance between the two start points, placed vertically from (0,
            // distance) down to the origin.
            BasePp = new C2DLineSegment(0, D.Norm, 0, -D.Norm);

            for (int i = 0; i < SrcC.m_Approx.Count; i++)
            {
                StartSeg = SrcC.m_Approx[i];
                EndSeg = DstC.m_Approx[i];

                // Each top piece starts at the rung's upper end and each bottom piece at its lower
                // end, with its true length along +X; non-line pieces become MoveTo segments.
                if (StartSeg.m_eSegType == C2DSegment.SegmentType.Line)                
                    TopSeg = new C2DLineSegment(BasePp.StartPt.dX, BasePp.StartPt.dY, StartSeg.Length, 0);
                else
                    TopSeg = new C2DMoveToSegment(BasePp.StartPt.dX, BasePp.StartPt.dY);

                if (EndSeg.m_eSegType == C2DSegment.SegmentType.Line)                
                    BotSeg = new C2DLineSegment(BasePp.EndPt.dX, BasePp.EndPt.dY, EndSeg.Length, 0);
                else
                    BotSeg = new C2DMoveToSegment(BasePp.EndPt.dX, BasePp.EndPt.dY);


                // D is the 3D diagonal from the top end to the bottom start, and P is the edge
                // from the top end to the bottom end; together with the rung they fix the two
                // triangles.
                D.Assign(EndSeg.StartPt.dX - StartSeg.EndPt.dX, EndSeg.StartPt.dY - StartSeg.EndPt.dY, dDeltaZ);
                P.Assign(EndSeg.EndPt.dX - StartSeg.EndPt.dX, EndSeg.EndPt.dY - StartSeg.EndPt.dY, dDeltaZ);

                if (TopSeg.m_eSegType == C2DSegment.SegmentType.Line)
                {
                    dTA = Geometry.Geometry.GetTriAngle(BasePp.Length, TopSeg.Length, D.Norm);
                    TopSeg.Rotate(TopSeg.StartPt, BasePp.m_EndOfs.Angle + dTA);

                    // After the top piece is placed, the rung runs from its end to the bottom
                    // start and serves as the base for the bottom triangle.
                    BasePp.m_Start.Assign(TopSeg.EndPt);
                    BasePp.m_EndOfs.Assign(BotSeg.StartPt - TopSeg.EndPt);
                    BasePp.UpdateInternals();
                }

                if (BotSeg.m_eSegType == C2DSegment.SegmentType.Line)
                {
                    dBA = Geometry.Geometry.GetTriAngle(BasePp.Length, BotSeg.Length, P.Norm);
                    BotSeg.Rotate(BotSeg.StartPt, Math.PI + BasePp.m_EndOfs.Angle - dBA);

                    // The rung now joins the two end points and becomes the base for the next
                    // pair.
                    BasePp.m_Start.Assign(TopSeg.EndPt);
                    BasePp.m_EndOfs.Assign(BotSeg.EndPt - TopSeg.EndPt);
                    BasePp.UpdateInternals();
                }
                TopUnwrap.m_Segs.Add(TopSeg);
                BotUnwrap.m_Segs.Add(BotSeg);
            }
            return true;
        }

        public Rect GetBoundRect()
        {
            // Union of the bounds of all parts; Rect.Empty when there are none.
            if (m_Parts.Count > 0)
            {
                Rect R = m_Parts[0].GetBoundRect();
                for (int i = 1; i < m_Parts.Count; i++)
                    R.Union(m_Parts[i].GetBoundRect());
                return R;
            }
            else
                return Rect.Empty;
        }

        public void Move(C2DPoint ptOffset)
        {
            foreach (C2DContour p in m_Parts)
                p.Move(ptOffset);
        }

        // prida dilek plaste vpravo od drivejsich dilku tak, aby se neprekryvaly
        private void AddAlignedShellPart(C2DContour ShellPart)
        {
            // Shifts the new part so its left edge meets the right edge of the parts placed so
            // far, with a 20 unit gap after the first, and so its Bottom (largest Y) sits at 0;
            // the first part goes to x = 0 because R1 stays the zero rectangle.
            Rect R1 = new Rect(0, 0, 0, 0);
            Rect R2 = ShellPart.GetBoundRect();
            if (m_Parts.Count > 0)
                R1 = GetBoundRect();

            C2DPoint ptOffset = new C2DPoint(R1.Right - R2.Left, -R2.Bottom);
            if (m_Parts.Count > 0)
                ptOffset.Offset(20.0, 0);

            ShellPart.Move(ptOffset);
            m_Parts.Add(ShellPart);
        }

        public bool UnwrapShellWithOverlapCheck(CCustom2DContour SrcC, double dSrcZ, CCustom2DContour DstC, double dDstZ)
        {
            C2DContour TopUnwrap = new C2DContour();
            C2DContour BotUnwrap = new C2DContour();

            m_Parts.Clear();
            if (!UnwrapShell(SrcC, dSrcZ, DstC, dDstZ, TopUnwrap, BotUnwrap))
                return false;

            int iOverPos;
            // Each split cuts off at least one pair and leaves at least one, since
            // GetShellSplitSeg returns a value from 1 to the overlap index, which is below the
            // segment count; the loop ends when the remaining strip no longer overlaps itself.
            while ((iOverPos = GetPlanarShellOverlapSeg(TopUnwrap, BotUnwrap)) >= 0)
            {
                int iSplitSeg = GetShellSplitSeg(TopUnwrap, BotUnwrap, iOverPos);
                C2DContour Shell = SplitShell(TopUnwrap, BotUnwrap, iSplitSeg);
                AddAlignedShellPart(Shell);
            }
            // What is left after the last split becomes the final part.
            C2DContour Last = GetShellContour(TopUnwrap, BotUnwrap);
            AddAlignedShellPart(Last);

            return true;
        }

        public void Tesselate()
        {
            C2DTesselator T = new C2DTesselator();
            // One profile object is reused for every part; each part is tessellated in its already
            // laid-out coordinates, and the surfaces get the +Z normal set at the end.
            C2DProfile P = new C2DProfile();
            OpenGLSurfaces S;
            foreach (C2DContour Ctr in m_Parts)
            {
                P.m_Outline = Ctr;
                S = T.TesselatePolygon(P);
                m_OGLSurface.m_Surfaces.AddRange(S.m_Surfaces);
            }
            m_OGLSurface.SetNormal(0.0, 0.0, 1.0);
            
        }
    }

    public class CUnwrapShell
    {
        /// <summary>
        /// One entry per linked top/bottom contour pair, placed by AddAlignedShell.
        /// </summary>
        public List<CSimpleUnwrapShell> m_Shells;

        public CUnwrapShell()
        {
            m_Shells = new List<CSimpleUnwrapShell>();
        }

        public EWRRResult Save(BinaryWriter W)
        {
            foreach (CSimpleUnwrapShell p in m_Shells)            
                p.Save(W);

            // Ends the shell list, after each shell has written its own terminated part list.
            C2DSegment S = new C2DEmptySegment();
            S.ToDataSezPrvku().Write(W);
            return EWRRResult.OK;
        }
        // ziska obdelnik obepinajici vsechny dilky tvorici rozvinu
        public Rect GetBoundRect()
        {
            if (m_Shells.Count > 0)
            {
                Rect R = m_Shells[0].GetBoundRect();
                for (int i = 1; i < m_Shells.Count; i++)
                    R.Union(m_Shells[i].GetBoundRect());
                return R;
            }
            else
                return Rect.Empty;
        }

        // prida do seznamu dilek a zajisti aby se dilky navzajem neprekryvaly
        private void AddAlignedShell(CSimpleUnwrapShell NewShell)
        {
            // Stacks shells: each new one has its left edge at x = 0 and its Bottom (largest Y) at
            // the Top (smallest Y) of the shells placed so far, 20 units lower after the first.
            Rect R1 = new Rect(0, 0, 0, 0);
            Rect R2 = NewShell.GetBoundRect();
            if (m_Shells.Count > 0)
                R1 = GetBoundRect();

            C2DPoint ptOffset = new C2DPoint(-R2.Left, R1.Top - R2.Bottom);
            if (m_Shells.Count > 0)
                ptOffset.Offset(0, -20.0);
            NewShell.Move(ptOffset);
            m_Shells.Add(NewShell);
        }

        public void GenShell(CCustom2DProfile TopProfile, double dSrcZ, CCustom2DProfile BotProfile, double dDstZ)
        {
            m_Shells.Clear();

            // IDs run from -1 through the last hole index, and contours with no linked contour in
            // BotProfile are skipped.
            for (int i = -1; i < TopProfile.m_Holes.Count; i++)
            {
                CCustom2DContour Top = TopProfile.GetContourByID(i);
                int iLinked = Top.GetLinkContourID();
                CCustom2DContour Bot = BotProfile.GetContourByID(iLinked);
                if (Bot != null)
                {
                    CSimpleUnwrapShell US = new CSimpleUnwrapShell();
                    US.UnwrapShellWithOverlapCheck(Top, dSrcZ, Bot, dDstZ);
                    // Placement comes before Tesselate, so the surfaces are built from the moved
                    // contours.
                    AddAlignedShell(US);
                    US.Tesselate();
                }
            }
        }
    }
}
