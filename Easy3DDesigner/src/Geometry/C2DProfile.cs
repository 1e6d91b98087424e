/*
 * Holds one outer contour and any number of hole contours. SaveV1_00 writes the holes, then the
 * outline, then one record built from an empty segment. LoadV1_00 reads contours until one comes
 * back empty and takes the last non-empty one as the outline, which matches that order.
 * CreateContour is the only place contours are made, so a subclass that overrides it gets its own
 * contour type both at construction and on load.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using GalnoNix;

namespace Geometry
{
    public class C2DProfile
    {
        // General profile, possibly containing holes
        public C2DContour               m_Outline;
        public List<C2DContour>         m_Holes;

        public                          C2DProfile()
        {
            // CreateContour is virtual and runs inside the constructor, so an override executes
            // before the derived class's constructor body has run.
            m_Outline       = CreateContour();
            m_Holes         = new List<C2DContour>();
        }

        public virtual  void            Clear()
        {
            m_Outline.Clear();
            m_Holes.Clear();
        }

        public bool     IsEmpty()       { return m_Outline.IsEmpty(); }

        public virtual  void            UpdateInternals()
        {
        // Update internal data structures, after all contours are read in.
        }

        public virtual  C2DContour      CreateContour()
        {
        // Allow polymorphic construction
            return (new C2DContour());
        }

        public          Rect            GetBoundRect()
        {
            return m_Outline.GetBoundRect();
        }

// Look among all contours
        public     C2DSegment           GetNearestSeg(C2DPoint Pt, out int iContourInd, out int iSegInd, out double dDist)
        {
            double          dDst;
            C2DSegment      t_Seg   = m_Outline.GetNearestSeg(Pt, out iSegInd, out dDist);

            // iContourInd is -1 for the outline and int.MinValue when the outline yields no
            // segment; a hole reports its list index.
            if( t_Seg == null )
                iContourInd = int.MinValue;
            else
                iContourInd = -1; // signalize outer contour

            for( int s = 0; s < m_Holes.Count; s++ )
            {
                int             t_iSegInd;
                C2DSegment      t_Seg2  = m_Holes[s].GetNearestSeg(Pt, out t_iSegInd, out dDst);

                // Strict less-than keeps the outline, or the earlier hole, when distances are
                // equal.
                if( dDst < dDist )
                {
                    dDist           = dDst;
                    t_Seg           = t_Seg2;
                    iSegInd         = t_iSegInd;
                    iContourInd     = s;
                }
            }

            return t_Seg;
        }

// File loading
        public EWRRResult           LoadV1_00(BinaryReader R)
        {
            EWRRResult      eRes        = EWRRResult.GenericError;

            Clear();
            for( ; ; )
            {
                C2DContour      t_Conn      = CreateContour();

                eRes    = t_Conn.Load(R);
                // Any other result stops loading and is returned, and the contours read so far are
                // kept.
                if( eRes != EWRRResult.OK && eRes != EWRRResult.EOF )
                    break;

                t_Conn.UpdateInternals();
                if( !t_Conn.IsEmpty() )
                    m_Holes.Add(t_Conn);

                // An empty contour is never stored and always ends the loop.
                if( t_Conn.IsEmpty() )
                    break;
            }

            // Example: a file saved with two holes yields three contours here; the third becomes
            // m_Outline and the first two stay holes. If nothing was read, m_Outline is still the
            // contour emptied by Clear.
            if( m_Holes.Count > 0 )
            {
            // Outline is the last contour read in
                m_Outline   = m_Holes[m_Holes.Count - 1];
                m_Holes.RemoveAt(m_Holes.Count - 1);
            }

            return eRes;
        }

        public EWRRResult           SaveV1_00(BinaryWriter W)
        {
        // Save holes, then outline
            foreach( C2DContour t_Conn in m_Holes )
            {
                t_Conn.Save(W);
            }
            // An empty outline is not written.
            if( !m_Outline.IsEmpty() )
                m_Outline.Save(W);

            {
                C2DSegment  t_EndSeg    = new C2DEmptySegment();

                t_EndSeg.ToDataSezPrvku().Write(W);
            }
            // Returns OK whatever Save and Write report.
            return EWRRResult.OK;
        }

        public   void               Approximate(double dMaxDelta)
        {
            m_Outline.Approximate(dMaxDelta);
            foreach( C2DContour t_Conn in m_Holes )
            {
                t_Conn.Approximate(dMaxDelta);
            }
        }

        public void                 DrawWireModel()
        {
            m_Outline.DrawWireModel();
            foreach( C2DContour t_Conn in m_Holes )
            {
                t_Conn.DrawWireModel();
            }
        }
    }
}
