/*
 * Models a circular arc stored as a start point, an end offset and a center offset (both relative
 * to the start) and a turning direction. UpdateInternals derives the absolute end and center, the
 * radius, the start and end angles and the signed sweep from those vectors. Move, Rotate, Reverse
 * and the Set methods for start, center and end finish by calling it, while Scale updates
 * positions and radius in place. The sweep drives length, tangents, t-parameter mapping, bounding
 * box and distance queries. When a positive maximum deviation is set, the arc also keeps interior
 * polyline points, which GetLinearApproximation turns into line segments and DrawWireModel sends
 * to OpenGL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using OpenGL;

namespace Geometry
{
    public class C2DCircArcSegment : C2DSegment
    {
        /// <summary>
        /// Defining data: the start point, the end and center as offsets from the start, and the
        /// direction flag; the fields after m_dMaxDelta are derived from these by UpdateInternals.
        /// </summary>
        public C2DPoint m_Start;
        public C2DPoint m_EndOfs;
        public C2DPoint m_CenterOfs;
        public bool m_bCCWise;

        public double m_dMaxDelta; //0 = no applied restrictions

        /// <summary>
        /// Derived values: absolute end and center, radius (length of m_CenterOfs), start and end
        /// angles seen from the center in radians, and the signed sweep, which is zero or more for
        /// counterclockwise and zero or less for clockwise.
        /// </summary>
        public C2DPoint m_End;
        public C2DPoint m_Center;
        public double m_R;
        public double m_dStartAngle;
        public double m_dEndAngle;
        public double m_dSweepAngle;
        /// <summary>
        /// Number of chords planned for the polyline; it is reset to 4 while no polyline is held.
        /// </summary>
        public int m_iLinSegCount;
        /// <summary>
        /// Interior polyline points only, excluding start and end; the third coordinate of each
        /// holds its angle on the circle.
        /// </summary>
        public List<C3DPoint> m_LinPts;

        public C2DCircArcSegment()
        {
            m_eSegType = SegmentType.CircArc;
            m_Start = new C2DPoint();
            m_EndOfs = new C2DPoint();
            m_CenterOfs = new C2DPoint();
            m_bCCWise = true;
            m_End = new C2DPoint();
            m_Center = new C2DPoint();
            m_R = 0;
            m_dStartAngle = 0;
            m_dEndAngle = 0;
            m_dSweepAngle = 0;
            m_dMaxDelta = 0;
            m_LinPts = new List<C3DPoint>();
            // Must come after m_LinPts is created, because it clears that list.
            ClearApproximation();
        }

        /// <summary>
        /// Deep copy: the points and the polyline are cloned, so the copy can be moved or edited
        /// without touching the source.
        /// </summary>
        public C2DCircArcSegment(C2DCircArcSegment Seg)
        {
            m_eSegType = Seg.m_eSegType;
            m_Start = new C2DPoint(Seg.m_Start);
            m_EndOfs = new C2DPoint(Seg.m_EndOfs);
            m_CenterOfs = new C2DPoint(Seg.m_CenterOfs);
            m_bCCWise = Seg.m_bCCWise;

            m_dMaxDelta = Seg.m_dMaxDelta;

            m_End = new C2DPoint(Seg.m_End);
            m_Center = new C2DPoint(Seg.m_Center);
            m_R = Seg.m_R;
            m_dStartAngle = Seg.m_dStartAngle;
            m_dEndAngle = Seg.m_dEndAngle;
            m_dSweepAngle = Seg.m_dSweepAngle;
            m_iLinSegCount = Seg.m_iLinSegCount;
            m_LinPts = new List<C3DPoint>();
            foreach (C3DPoint Pt in Seg.m_LinPts)
                this.m_LinPts.Add(new C3DPoint(Pt));
        }

        /// <summary>
        /// The radius comes from the center offset alone, so the end only contributes its direction
        /// from the center.
        /// </summary>
        public C2DCircArcSegment(double dXStart, double dYStart, double dXEndOfs, double dYEndOfs, double dXCenterOfs, double dYCenterOfs, bool bCCWise)
        {
            m_eSegType = SegmentType.CircArc;
            m_Start = new C2DPoint(dXStart, dYStart);
            m_EndOfs = new C2DPoint(dXEndOfs, dYEndOfs);
            m_CenterOfs = new C2DPoint(dXCenterOfs, dYCenterOfs);
            m_bCCWise = bCCWise;
            m_dMaxDelta = 0;
            m_LinPts = new List<C3DPoint>();
            UpdateInternals();
        }

        public override C2DSegment Duplicate()
        {
            return new C2DCircArcSegment(this);
        }

        public override void UpdateInternals()
        {
            // Order matters: the sweep reads m_dStartAngle and m_dEndAngle, so both must be set
            // first, and the polyline is then rebuilt from the fresh sweep.
            m_End = m_Start + m_EndOfs;
            m_Center = m_Start + m_CenterOfs;
            m_R = m_CenterOfs.Norm;
            m_dStartAngle = GetStartAngle();
            m_dEndAngle = GetEndAngle();
            m_dSweepAngle = GetSweepAngle();
            if (m_dMaxDelta > 0)
                ApproximateArc();
            else
                ClearApproximation();
        }

        /// <summary>
        /// Scales the three defining vectors about the origin and refreshes end, center and radius
        /// in place, without calling UpdateInternals.
        /// </summary>
        public override void Scale(double dK)
        {
            m_Start.Scale(dK);
            m_EndOfs.Scale(dK);
            m_CenterOfs.Scale(dK);
            m_End = m_Start + m_EndOfs;
            m_Center = m_Start + m_CenterOfs;
            m_R *= dK;
        }

        public override void Move(double dX, double dY)
        {
            // Only the shift of m_Start matters: UpdateInternals rebuilds m_End and m_Center from
            // the unchanged offsets, which gives the same shifted positions.
            m_Start.Offset(dX, dY);
            m_End.Offset(dX, dY);
            m_Center.Offset(dX, dY);
            UpdateInternals();
        }

        /// <summary>
        /// Rotates the start about ptOrigin and turns both offsets by the same angle, which rotates
        /// the whole arc rigidly.
        /// </summary>
        public override void Rotate(C2DPoint ptOrigin, double dAngle)
        {
            m_Start.Rotate(ptOrigin, dAngle);
            m_EndOfs.Rotate(dAngle);
            m_CenterOfs.Rotate(dAngle);
            UpdateInternals();
        }

        /// <summary>
        /// Swaps start and end and flips the direction. The new center offset is taken from the old
        /// end, which becomes the new start, while m_Center and m_End still hold their old values.
        /// </summary>
        public override void Reverse()
        {
            m_bCCWise = !m_bCCWise;
            m_EndOfs.Invert();
            m_CenterOfs = m_Center - m_End;
            C2DPoint tmp = new C2DPoint(m_Start);
            m_Start.Assign(m_End);
            m_End.Assign(tmp);
            UpdateInternals();
        }

        public override C2DPoint StartPt
        {
            get
            {
                return this.m_Start;
            }
        }

        public override C2DPoint EndPt
        {
            get
            {
                return this.m_End;
            }
        }

        /// <summary>
        /// Arc length is |sweep| times R; a full circle of radius 2 gives 2π·2 ≈ 12.57.
        /// </summary>
        public override double Length
        {
            get
            {
                return Math.Abs(m_dSweepAngle) * m_R;
            }
        }

        /// <summary>
        /// Keeps the absolute center and end fixed and re-expresses both offsets from the new
        /// start.
        /// </summary>
        public void SetStart(C2DPoint ptStart)
        {
            m_Start = new C2DPoint(ptStart);
            m_CenterOfs = m_Center - ptStart;
            m_EndOfs = m_End - ptStart;
            UpdateInternals();
        }

        //Keeps m_Start in place.
        public void SetCenter(C2DPoint ptCenter)
        {
            m_CenterOfs = ptCenter - m_Start;
            UpdateInternals();
        }

        /// <summary>
        /// Keeps the start and center. The new end sets only the end angle through its direction
        /// from the center; the radius stays |m_CenterOfs|.
        /// </summary>
        public void SetEnd(C2DPoint ptEnd)
        {
            m_EndOfs = ptEnd - m_Start;
            UpdateInternals();
        }

        /// <summary>
        /// Begins with the box spanned by the two endpoints, then adds each point where the circle
        /// reaches its extreme x or y (angles 0, -π/2, π/2, π), but only if that angle lies on the
        /// arc.
        /// </summary>
        public override Rect BoundRect
        {
            get
            {
                Rect ret = new Rect(Math.Min(m_Start.dX, m_End.dX), Math.Min(m_Start.dY, m_End.dY),
                    Math.Abs(m_End.dX - m_Start.dX), Math.Abs(m_End.dY - m_Start.dY));
                if (IsAngleOnArc(0))
                    ret.Union(new Point(m_Center.dX + m_R, m_Center.dY));
                if (IsAngleOnArc(-Math.PI/2))
                    ret.Union(new Point(m_Center.dX,m_Center.dY - m_R));
                if (IsAngleOnArc(Math.PI/2))
                    ret.Union(new Point(m_Center.dX,m_Center.dY + m_R));
                if (IsAngleOnArc(Math.PI))
                    ret.Union(new Point(m_Center.dX - m_R,m_Center.dY));
                return ret;
            }
        }

        /// <summary>
        /// Unit tangent at parameter dT: the radial direction at the matching angle, turned +90°
        /// for a counterclockwise arc and -90° otherwise, so it points along the direction of
        /// travel.
        /// </summary>
        public override C2DPoint TangentAt(double dT)
        {
            double dAngle;
            C2DPoint Ref, Ret;

            dAngle = m_dStartAngle + dT * m_dSweepAngle;
            Ref = new C2DPoint(Math.Cos(dAngle), Math.Sin(dAngle));
            if (m_bCCWise)
                Ret = new C2DPoint(-Ref.dY, Ref.dX);
            else
                Ret = new C2DPoint(Ref.dY, -Ref.dX);
            return Ret;
        }

        /// <summary>
        /// A point whose direction from the center falls within the arc is measured radially, as |R
        /// - distance to center|; otherwise the nearer endpoint counts. The center itself has no
        /// direction and returns R.
        /// </summary>
        public override double GetDist(C2DPoint Pt)
        {
            C2DPoint Ofs;
            double dNorm, dAngle, dDist1, dDist2;

            Ofs = Pt - this.m_Center;
            dNorm = Ofs.Norm;
            if (Ofs.IsZero())
                return (this.m_R);
            dAngle = Ofs.Angle;
            if (IsAngleOnArc(dAngle))
                return (Math.Abs(this.m_R - dNorm));
            dDist1 = this.m_Start.Distance(Pt);
            dDist2 = this.m_End.Distance(Pt);
            return (Math.Min(dDist1, dDist2));
        }

        /// <summary>
        /// Packs the start into xr/yr, the end and center offsets into wr[0..3], and the direction
        /// into wr[4] as 1 for counterclockwise or -1 for clockwise.
        /// </summary>
        public override GalnoNix.CDataSezPrvku ToDataSezPrvku()
        {
            GalnoNix.CDataSezPrvku Ker = new GalnoNix.CDataSezPrvku();
            Ker.xr = m_Start.dX;
            Ker.yr = m_Start.dY;
            Ker.wr[0] = m_EndOfs.dX;
            Ker.wr[1] = m_EndOfs.dY;
            Ker.wr[2] = m_CenterOfs.dX;
            Ker.wr[3] = m_CenterOfs.dY;
            if (m_bCCWise)
                Ker.wr[4] = 1;
            else
                Ker.wr[4] = -1;
            return Ker;
        }

        /// <summary>
        /// Turns the point's direction from the center into an angle from the start using
        /// Geometry.OrientedAngle for this arc's direction, then divides by the sweep to get the t
        /// scale used by GetPointForTParam; the center maps to 0.
        /// </summary>
        public override double GetTParamForPoint(C2DPoint Pt)
        {
            double dAngle, dAngOfs;
            C2DPoint Ofs;

            Ofs = Pt - m_Center;
            if (Ofs.IsZero())
                return 0;
            dAngle = Ofs.Angle;
            dAngOfs = Geometry.OrientedAngle(m_dStartAngle, dAngle, m_bCCWise);
            return dAngOfs / m_dSweepAngle;
        }

        /// <summary>
        /// t = 0 gives the start and t = 1 the end, because the angle runs linearly from
        /// m_dStartAngle by t times the sweep.
        /// </summary>
        public override C2DPoint GetPointForTParam(double dT)
        {
            double dAngle;
            C2DPoint Ret;
            dAngle = m_dStartAngle + dT * m_dSweepAngle;
            Ret = new C2DPoint(m_R * Math.Cos(dAngle), m_R * Math.Sin(dAngle));
            Ret.Offset(m_Center);
            return Ret;
        }

        /// <summary>
        /// Appends to Approx without clearing it: a chain of lines from the start through each
        /// polyline point to the end, which makes m_LinPts.Count + 1 lines. With no polyline the
        /// arc becomes a single chord. Each line's end, offset and length are filled in directly.
        /// </summary>
        public override void GetLinearApproximation(List<C2DSegment> Approx)
        {
            C2DLineSegment CurrentLine = new C2DLineSegment(StartPt.dX, StartPt.dY, 0, 0);
            for (int i = 0; i < m_LinPts.Count; i++)
            {
                CurrentLine.m_End.Assign(m_LinPts[i].dX, m_LinPts[i].dY);
                CurrentLine.m_EndOfs = CurrentLine.m_End - CurrentLine.m_Start;
                CurrentLine.m_dLen = CurrentLine.m_EndOfs.Norm;
                Approx.Add(CurrentLine);
                CurrentLine = new C2DLineSegment(m_LinPts[i].dX, m_LinPts[i].dY, 0, 0);
            }
            CurrentLine.m_End.Assign(m_End.dX, m_End.dY);
            CurrentLine.m_EndOfs = CurrentLine.m_End - CurrentLine.m_Start;
            CurrentLine.m_dLen = CurrentLine.m_EndOfs.Norm;
            Approx.Add(CurrentLine);
        }

        private double GetStartAngle()
        {
            // Angle of the start as seen from the center, which is why the center offset is
            // negated.
            return (Math.Atan2(-m_CenterOfs.dY, -m_CenterOfs.dX));
        }

        private double GetEndAngle()
        {
            // Position of the end relative to the center.
            C2DPoint EndOfsFromCenter = m_EndOfs - m_CenterOfs;
            return (Math.Atan2(EndOfsFromCenter.dY, EndOfsFromCenter.dX));
        }

        /// <summary>
        /// A zero end offset means a closed circle, so the sweep is ±2π by direction. Otherwise the
        /// end angle is shifted by whole turns to the arc's side of the start. Counterclockwise
        /// with start 0 and end -π/2, the end becomes 3π/2 and the sweep is 3π/2; clockwise with
        /// start 0 and end π/2, the end becomes -3π/2.
        /// </summary>
        public double GetSweepAngle()
        {
            double dAngle;

            if (m_EndOfs.IsZero())
            {
                if (m_bCCWise)
                    return (Math.PI * 2);
                else
                    return (-Math.PI * 2);
            }
            dAngle = m_dEndAngle;
            if (m_bCCWise)
            {
                while (dAngle < m_dStartAngle)
                    dAngle += Math.PI * 2;
            }
            else
            {
                while (dAngle > m_dStartAngle)
                    dAngle -= Math.PI * 2;
            }
            return (dAngle - m_dStartAngle);
        }

        /// <summary>
        /// After Geometry.NormalizeAngle, moves the angle by at most one turn onto the arc's side
        /// of the start, then tests it against start + sweep; both arc ends count as on the arc.
        /// </summary>
        public bool IsAngleOnArc(double dAngle)
        {
            dAngle = Geometry.NormalizeAngle(dAngle);
            if (m_bCCWise)
            {
                if (dAngle < m_dStartAngle)
                    dAngle += Math.PI * 2;
                if (dAngle <= (m_dStartAngle + m_dSweepAngle))
                    return true;
                return false;
            }
            else
            {
                if (dAngle > m_dStartAngle)
                    dAngle -= Math.PI * 2;
                if (dAngle >= (m_dStartAngle + m_dSweepAngle))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// A positive delta builds the polyline at once; zero or less discards it.
        /// </summary>
        public void SetAllowedDelta(double dMaxDelta)
        {
            m_dMaxDelta = dMaxDelta;
            if (m_dMaxDelta > 0)
                ApproximateArc();
            else
                ClearApproximation();
        }

        /// <summary>
        /// Largest angular step whose chord strays at most dDelta from the circle, found from the
        /// sagitta R(1 - cos(step/2)) = dDelta. R = 10 and dDelta = 0.1 give 2·acos(0.99) ≈ 0.283
        /// rad. When R ≤ 2·dDelta a quarter turn is used instead.
        /// </summary>
        public double GetApproxStep(double dDelta)
        {
            if (m_R <= 2 * dDelta)
                return (Math.PI / 2);
            else
                return (2 * Math.Acos((m_R - dDelta) / m_R));
        }

        /// <summary>
        /// Sweep over step, truncated, plus one, so no chord exceeds the step: a sweep of π with a
        /// step of 0.283 gives 11 + 1 = 12. The step's sign follows the direction to match the
        /// signed sweep.
        /// </summary>
        public int GetApproxSubsegCount(double dDelta)
        {
            double dStep = GetApproxStep(dDelta);
            if (!m_bCCWise)
                dStep = -dStep;
            return (Convert.ToInt32(Math.Truncate(Math.Abs(m_dSweepAngle / dStep))) + 1);
        }

        public void ApproximateArc()
        {
            m_iLinSegCount = GetApproxSubsegCount(m_dMaxDelta);
            ApproximateArc(m_iLinSegCount);
        }

        /// <summary>
        /// Places iN - 1 evenly spaced interior points and skips both endpoints; iN = 1 leaves the
        /// list empty, so the arc is drawn as one chord.
        /// </summary>
        public void ApproximateArc(int iN)
        {
            double dStep, dAngle;

            dStep = m_dSweepAngle / iN;
            m_LinPts.Clear();

            for (int i = 1; i < iN; i++)
            {
                dAngle = m_dStartAngle + i * dStep;
                m_LinPts.Add(new C3DPoint(m_Center.dX + m_R * Math.Cos(dAngle), m_Center.dY + m_R * Math.Sin(dAngle), dAngle));
            }
        }

        private void ClearApproximation()
        {
            m_iLinSegCount = 4;
            m_LinPts.Clear();
        }

        /// <summary>
        /// Emits GL vertices for the current primitive. Interior points are always emitted; start
        /// and end only when flagged, so a caller chaining segments need not repeat shared points.
        /// Returns false in every case.
        /// </summary>
        public override bool DrawWireModel(bool bFirstPt, bool bLastPt)
        {
            if (bFirstPt)
                OGL.glVertex3f(m_Start.fX, m_Start.fY, 0.0F);
            foreach (C3DPoint Pt in m_LinPts)
                OGL.glVertex3f(Pt.fX, Pt.fY, 0.0F);
            if (bLastPt)
                OGL.glVertex3f(m_End.fX, m_End.fY, 0.0F);
            return false;
        }
    }
}
