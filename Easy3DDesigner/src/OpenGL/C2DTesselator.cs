/*
 * Tessellates a 2D profile, meaning its outline plus any holes, into OpenGL surfaces by feeding
 * its vertices to the GLU tessellator and collecting what the callbacks report. TesselatePolygon
 * creates a tess object, registers the callbacks, feeds the outline contour and then one contour
 * per hole, ends the polygon and deletes the tess object. The callbacks fill static shared state:
 * ms_TessRes receives one surface per begin callback, and ms_iCurrItemType tags each following
 * vertex with that primitive type. Every vertex is passed as an unmanaged block listed in
 * ms_MemBlocks, and the blocks are freed only after tessellation has finished, because the vertex
 * callback reads them back during gluTessEndPolygon.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Geometry;

namespace OpenGL
{
    internal class C2DTesselator
    {
        //--------------------------------------------------------------------------
        // Tesselate a 2d profile. Returns 3d surfaces.
        //--------------------------------------------------------------------------
        private static OpenGLSurfaces ms_TessRes = null;
        /// <summary>
        /// Unmanaged three-double blocks used as vertex data; both TesselateVertex and the combine
        /// callback add to it, and it is cleared at the start of every TesselatePolygon call.
        /// </summary>
        private static List<IntPtr> ms_MemBlocks = new List<IntPtr>();
        /// <summary>
        /// Primitive type from the latest begin callback; it is stamped onto every vertex until the
        /// next begin.
        /// </summary>
        private static uint ms_iCurrItemType;

        //callbacks are kept as members so they stay alive while the tesselator uses them
        private OGL.TessCallbackBegin       m_TessCallbackBegin;
        private OGL.TessCallbackEnd         m_TessCallbackEnd;
        private OGL.TessCallbackVertex      m_TessCallbackVertex;
        private OGL.TessCallbackCombine     m_TessCallbackCombine;
        private OGL.TessCallbackError       m_TessCallbackError;

        /// <summary>
        /// Returns a new surface list in which each surface holds the vertices of one triangle set,
        /// strip or fan. An outline of n segments feeds n vertices, one start point per segment,
        /// because each segment's end is the next one's start.
        /// </summary>
        public unsafe OpenGLSurfaces TesselatePolygon(C2DProfile P)
        {
            int                 iOrient;

            ms_MemBlocks.Clear();

            ms_TessRes = new OpenGLSurfaces();
            // Treated as a signed value: the product test below equals 1 only when outline and
            // hole are both 1 or both -1.
            iOrient = (int)P.m_Outline.Orientation;

            //tesselate the 2d profile using the gluTess..... functions

            //initialize a new tess object
            IntPtr      TessObject = OGL.gluNewTess();
            m_TessCallbackBegin = new OGL.TessCallbackBegin(OGLTessBegin);
            m_TessCallbackEnd = new OGL.TessCallbackEnd(OGLTessEnd);
            m_TessCallbackVertex = new OGL.TessCallbackVertex(OGLTessVertex);
            m_TessCallbackCombine = new OGL.TessCallbackCombine(OGLTessCombine);
            m_TessCallbackError = new OGL.TessCallbackError(OGLTessError);
            OGL.gluTessCallback(TessObject, OGL.GLU_TESS_BEGIN, m_TessCallbackBegin);
            OGL.gluTessCallback(TessObject, OGL.GLU_TESS_END, m_TessCallbackEnd);
            OGL.gluTessCallback(TessObject, OGL.GLU_TESS_VERTEX, m_TessCallbackVertex);

            // Needed where contours cross or vertices must be merged; GLU then asks for a new
            // vertex instead of reporting that a combine callback is missing.
            OGL.gluTessCallback(TessObject, OGL.GLU_TESS_COMBINE, m_TessCallbackCombine); 
            OGL.gluTessCallback(TessObject, OGL.GLU_TESS_ERROR, m_TessCallbackError);
            
            //define a closed triangle mesh ("polygon"), every triangle is
            // one set of 3 triples
            OGL.gluTessBeginPolygon(TessObject, IntPtr.Zero);
            OGL.gluTessBeginContour(TessObject);

            int iHoleOrient;

            foreach (C2DSegment S in P.m_Outline.m_Segs)
            {
                // The contour is closed implicitly, so the first point is not fed again at the
                // end.
                TesselateVertex(S.StartPt, TessObject, ms_MemBlocks);

            }
            OGL.gluTessEndContour(TessObject);
            //add the holes
            foreach (C2DContour H in P.m_Holes)
            {
                OGL.gluTessBeginContour(TessObject);
                iHoleOrient = (int)H.Orientation;
                // Walking end points backwards gives the same ring in reverse. For hole segments
                // A→B, B→C, C→A it feeds A, C, B, so the hole winds against the outline.
                if (iOrient*iHoleOrient == 1)
                {
                    //same orientations, generate a reverse poly (for cutouts clockwide)
                    for(int i=H.m_Segs.Count-1; i>=0; i--)
                    {
                        TesselateVertex(H.m_Segs[i].EndPt, TessObject, ms_MemBlocks);
                    }
                }
                else
                {
                    foreach (C2DSegment S in H.m_Segs)
                    {
                        TesselateVertex(S.StartPt, TessObject, ms_MemBlocks);
                    }
                }
                OGL.gluTessEndContour(TessObject);
            }
            // The tessellation runs here: the begin, vertex and combine callbacks fire during this
            // call and fill ms_TessRes.
            OGL.gluTessEndPolygon(TessObject);
            OGL.gluDeleteTess(TessObject);

            // This must come after EndPolygon, since the vertex callback dereferences these blocks
            // while EndPolygon runs.
            ReleaseMemBlocks(ms_MemBlocks);

            return ms_TessRes;
        }

        //--------------------------------------------------------------------------
        private void TesselateVertex(C2DPoint Pt, IntPtr pTess, List<IntPtr> MemBlocks)
        {
            // This array gives the tessellator the location, while pMem is the data pointer that
            // it hands back to OGLTessVertex.
            double[]    Vertice = new double[3] { Pt.dX, Pt.dY, 0 };       //z is ignored
            // A separate unmanaged copy is used because the tessellator keeps this pointer and
            // returns it later, after this call has returned.
            IntPtr      pMem = Marshal.AllocHGlobal(sizeof(double)*3);
            Marshal.Copy(Vertice, 0, pMem, 3);
            OGL.gluTessVertex(pTess, Vertice, pMem);
            MemBlocks.Add(pMem);        //memory blocks that must be freed in tesselate end
        }
        //--------------------------------------------------------------------------
        private void ReleaseMemBlocks(List<IntPtr> MemBlocks)
        {
            // The list is not cleared here; the next TesselatePolygon call clears it.
            foreach (IntPtr pMem in MemBlocks)
            {
                Marshal.FreeHGlobal(pMem);
            }
       }
        //--------------------------------------------------------------------------
        private void OGLTessBegin(uint iType)
        {
            // iType is either
            //OGL.GL_TRIANGLES, OGL.GL_TRIANGLE_STRIP or OGL.GL_TRIANGLE_FAN

            ms_TessRes.AddSurface();
            // Vertices that follow are appended to the surface opened here, because OGLTessVertex
            // always writes to the last surface.
            ms_iCurrItemType = iType;
        }
        //--------------------------------------------------------------------------
        private void OGLTessEnd()
        {
        }
        //--------------------------------------------------------------------------
        private void OGLTessVertex(IntPtr pVertexData)
        {
            double[]    pVertices = new double[3];
            OpenGLVertex    Vert = new OpenGLVertex();


            // The pointer is either a TesselateVertex block with z set to 0 or a combine block;
            // both hold exactly three doubles.
            Marshal.Copy(pVertexData, pVertices, 0, 3);
            Vert.m_dX = pVertices[0];
            Vert.m_dY = pVertices[1];
            Vert.m_dZ = pVertices[2];
            Vert.m_iType = ms_iCurrItemType;

            ms_TessRes[ms_TessRes.Count - 1].Add(Vert);
        }
        //--------------------------------------------------------------------------
        private unsafe void OGLTessCombine(double* pCoords, IntPtr* pVertexData, float* pWeights, out IntPtr ppOutData)
        {
	        // The new vertex takes only the intersection coordinates; the weights and neighbour
	        // data are not read. The block is listed in ms_MemBlocks so it is freed with the
	        // others, and its pointer comes back through OGLTessVertex.
	        IntPtr pNewVertData = Marshal.AllocHGlobal(sizeof(double)*3);
            double[] NewVert = new double[3] { pCoords[0], pCoords[1], pCoords[2] };

            Marshal.Copy(NewVert, 0, pNewVertData, 3);
            ms_MemBlocks.Add(pNewVertData);

            ppOutData = pNewVertData;
        }
        //--------------------------------------------------------------------------
        private void OGLTessError(uint iErrNo)
        {
            // The libtess documentation states that no more vertices are accepted
            // when a error occurs (GLU_TESS_ERROR2). 
        }
        //--------------------------------------------------------------------------
    }
}
