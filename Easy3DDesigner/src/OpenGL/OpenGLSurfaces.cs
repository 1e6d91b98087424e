/*
 * Keeps a list of surfaces, each a list of vertices, and replays them as immediate-mode OpenGL
 * calls. DrawSurface groups consecutive vertices of one primitive type into a single glBegin/glEnd
 * block and only sends color and normal when they change. SetColor and SetNormal overwrite those
 * values on every stored vertex, so they affect later draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OpenGL
{
    public class OpenGLSurfaces
    {
        /// <summary>
        /// Each inner list is one surface; vertices carry their own primitive type, and GL_NONE or
        /// GL_END entries act as markers that close the current primitive.
        /// </summary>
        public List<List<OpenGLVertex>> m_Surfaces;

        public List<OpenGLVertex> this[int iInd]
        {
            get { return m_Surfaces[iInd]; }
        }

        public int Count
        {
            get { return m_Surfaces.Count; }
        }

        public OpenGLSurfaces()
        {
            m_Surfaces = new List<List<OpenGLVertex>>();
        }

        /// <summary>
        /// The new list is returned so the caller fills it in place; the collection holds that same
        /// list.
        /// </summary>
        public List<OpenGLVertex> AddSurface()
        {
            List<OpenGLVertex> Surface = new List<OpenGLVertex>();
            m_Surfaces.Add(Surface);
            return Surface;
        }

        public void DrawSurface(List<OpenGLVertex> Surface)
        {
            if (Surface == null)
                return;
            if (Surface.Count <= 0)
                return;

            // Tracks the last type, color and normal sent; the color starts at -1, so the first
            // vertex's color is sent unless all its components are -1.
            uint iType = OpenGLVertex.GL_NONE;
            bool bBeginDo = false;
            bool bSetNewNormal = true;
            float fRColor = -1.0f;
            float fGColor = -1.0f;
            float fBColor = -1.0f;
            float fAlphaColor = -1.0f;
            double dNX = double.NegativeInfinity;
            double dNY = double.NegativeInfinity;
            double dNZ = double.NegativeInfinity;
            foreach (OpenGLVertex Vertex in Surface)
            {
                switch (Vertex.m_iType)
                {
                    // Resetting iType makes the next vertex open a fresh glBegin even with the
                    // same type: LINES, LINES, NONE, LINES gives two blocks.
                    case OpenGLVertex.GL_NONE:
                        // finish segment: the primitive ends as at the end of the surface
                    case OpenGLVertex.GL_END:
                        // end surface
                        if (bBeginDo == true)
                            OGL.glEnd();
                        bBeginDo = false;
                        iType = OpenGLVertex.GL_NONE;
                        break;
                    default:
                        // A type change closes any open block before starting one of the new type.
                        if (iType != Vertex.m_iType)
                        {
                            if (bBeginDo == true)
                                OGL.glEnd();
                            iType = Vertex.m_iType;
                            OGL.glBegin(iType);
                            bBeginDo = true;
                        }

                        if (Vertex.m_fR != fRColor || Vertex.m_fG != fGColor || Vertex.m_fB != fBColor || Vertex.m_fAlpha != fAlphaColor)
                        {
                            OGL.glColor4f(Vertex.m_fR, Vertex.m_fG, Vertex.m_fB, Vertex.m_fAlpha);
                            fRColor = Vertex.m_fR; fGColor = Vertex.m_fG; fBColor = Vertex.m_fB; fAlphaColor = Vertex.m_fAlpha;
                        }

                        // bSetNewNormal starts true, so the first drawn vertex always sends its
                        // normal; afterwards a normal is sent only when it differs from the last
                        // one.
                        if (bSetNewNormal == false)
                        {
                            if (Vertex.m_dNX != dNX || Vertex.m_dNY != dNY || Vertex.m_dNZ != dNZ)
                                bSetNewNormal = true;
                        }

                        if (bSetNewNormal == true)
                        {
                            OGL.glNormal3f((float)Vertex.m_dNX, (float)Vertex.m_dNY, (float)Vertex.m_dNZ);
                            dNX = Vertex.m_dNX; dNY = Vertex.m_dNY; dNZ = Vertex.m_dNZ;
                            bSetNewNormal = false;
                        }
                        // Coordinates are stored as doubles and narrowed to float here.
                        OGL.glVertex3f((float)Vertex.m_dX, (float)Vertex.m_dY, (float)Vertex.m_dZ);
                        break;
                }
            }
            // Closes a block left open when the surface has no trailing end marker.
            if (bBeginDo == true)
                OGL.glEnd();
        }

        public void DrawSurfaces()
        {
            if (m_Surfaces.Count <= 0)
                return;
            foreach(List<OpenGLVertex> Surface in m_Surfaces)
            {
                DrawSurface(Surface);
            }
        }

        /// <summary>
        /// Marker vertices are overwritten too; the draw state is rebuilt per DrawSurface call, so
        /// colors apply on the next draw.
        /// </summary>
        public void SetColor(float fR, float fG, float fB, float fAlpha)
        {
            foreach (List<OpenGLVertex> Sur in m_Surfaces)
            {
                foreach (OpenGLVertex Vertex in Sur)
                {
                    Vertex.m_fR = fR; Vertex.m_fG = fG; Vertex.m_fB = fB; Vertex.m_fAlpha = fAlpha;
                }
            }
        }

        public void SetNormal(double dNX, double dNY, double dNZ)
        {
            foreach (List<OpenGLVertex> Sur in m_Surfaces)
            {
                foreach (OpenGLVertex Vertex in Sur)
                {
                    Vertex.m_dNX = dNX; Vertex.m_dNY = dNY; Vertex.m_dNZ = dNZ;
                }
            }
        }
    }
}
