/*
 * Bindings of the OpenGL 1.1, GLU and Win32 functions the program uses, declared as on Windows:
 * gl* and wgl* from opengl32.dll, glu* from glu32.dll, GetDC/ReleaseDC from user32.dll,
 * ChoosePixelFormat/SetPixelFormat/SwapBuffers from gdi32.dll.
 * Constant values are those of GL/gl.h and GL/glu.h.
 */
using System;
using System.Runtime.InteropServices;

namespace OpenGL
{
    /// <summary>
    /// Static holder of P/Invoke declarations; each method calls straight into the named Windows
    /// DLL, so GL calls need a context made current with wglMakeCurrent on the calling thread.
    /// </summary>
    public static class OGL
    {
        #region Constants
        // primitives
        public const uint GL_LINES                  = 0x0001;
        /// <summary>
        /// Modes for glBegin; they decide how the following vertices group into lines, triangles,
        /// quads or a polygon.
        /// </summary>
        public const uint GL_LINE_STRIP             = 0x0003;
        public const uint GL_TRIANGLES              = 0x0004;
        public const uint GL_TRIANGLE_STRIP         = 0x0005;
        public const uint GL_TRIANGLE_FAN           = 0x0006;
        public const uint GL_QUADS                  = 0x0007;
        public const uint GL_QUAD_STRIP             = 0x0008;
        public const uint GL_POLYGON                = 0x0009;

        // display lists
        public const uint GL_COMPILE                = 0x1300;

        // capabilities, hints
        public const uint GL_LINE_SMOOTH            = 0x0B20;
        /// <summary>
        /// Capabilities switched by glEnable and glDisable, with GL_NICEST as the quality mode for
        /// glHint on the two smoothing hints.
        /// </summary>
        public const uint GL_POLYGON_SMOOTH         = 0x0B41;
        public const uint GL_DEPTH_TEST             = 0x0B71;
        public const uint GL_BLEND                  = 0x0BE2;
        public const uint GL_LINE_SMOOTH_HINT       = 0x0C52;
        public const uint GL_POLYGON_SMOOTH_HINT    = 0x0C53;
        public const uint GL_NICEST                 = 0x1102;

        // matrix modes
        public const uint GL_MODELVIEW              = 0x1700;
        /// <summary>
        /// Selects which matrix stack glLoadIdentity, glOrtho, gluPerspective and the transform
        /// calls act on.
        /// </summary>
        public const uint GL_PROJECTION             = 0x1701;

        // blending
        public const uint GL_SRC_ALPHA              = 0x0302;
        /// <summary>
        /// With glBlendFunc(GL_SRC_ALPHA, GL_ONE_MINUS_SRC_ALPHA) a colour is blended as src*a +
        /// dst*(1-a); alpha 0.25 over black gives a quarter of the source colour.
        /// </summary>
        public const uint GL_ONE_MINUS_SRC_ALPHA    = 0x0303;

        // clear masks
        public const uint GL_DEPTH_BUFFER_BIT       = 0x0100;
        /// <summary>
        /// Bits ORed into the glClear mask, e.g. GL_COLOR_BUFFER_BIT | GL_DEPTH_BUFFER_BIT gives
        /// 0x4100.
        /// </summary>
        public const uint GL_COLOR_BUFFER_BIT       = 0x4000;

        // tessellator callbacks
        public const uint GLU_TESS_BEGIN            = 100100;
        /// <summary>
        /// Each tessellator ID must be passed to gluTessCallback together with the matching
        /// delegate type below.
        /// </summary>
        public const uint GLU_TESS_VERTEX           = 100101;
        public const uint GLU_TESS_END              = 100102;
        public const uint GLU_TESS_ERROR            = 100103;
        public const uint GLU_TESS_COMBINE          = 100105;
        #endregion

        #region Tessellator callback types
        /// <summary>
        /// Delegates handed to native code become function pointers that GLU keeps; the managed
        /// delegate must stay referenced until tessellation ends, or the garbage collector can free
        /// it while GLU still calls it.
        /// </summary>
        public delegate void TessCallbackBegin(uint type);
        public delegate void TessCallbackEnd();
        public delegate void TessCallbackVertex(IntPtr vertexData);
        /// <summary>
        /// Per GLU, coords holds the three coordinates of a new intersection vertex, vertexData and
        /// weight the four source vertices and their weights, and outData must receive the data
        /// pointer for the new vertex.
        /// </summary>
        public unsafe delegate void TessCallbackCombine(double* coords, IntPtr* vertexData, float* weight, out IntPtr outData);
        public delegate void TessCallbackError(uint errno);
        #endregion

        #region opengl32.dll
        /// <summary>
        /// Between glBegin and glEnd only vertex-level calls such as glVertex3f, glNormal3f and the
        /// glColor calls are valid.
        /// </summary>
        [DllImport("opengl32.dll")] public static extern void glBegin(uint mode);
        [DllImport("opengl32.dll")] public static extern void glEnd();
        [DllImport("opengl32.dll")] public static extern void glVertex3f(float x, float y, float z);
        [DllImport("opengl32.dll")] public static extern void glNormal3f(float nx, float ny, float nz);
        [DllImport("opengl32.dll")] public static extern void glColor3f(float red, float green, float blue);
        [DllImport("opengl32.dll")] public static extern void glColor4f(float red, float green, float blue, float alpha);
        [DllImport("opengl32.dll")] public static extern void glColor4ub(byte red, byte green, byte blue, byte alpha);
        [DllImport("opengl32.dll")] public static extern void glTranslatef(float x, float y, float z);
        [DllImport("opengl32.dll")] public static extern void glRotatef(float angle, float x, float y, float z);
        [DllImport("opengl32.dll")] public static extern void glScaled(double x, double y, double z);
        [DllImport("opengl32.dll")] public static extern void glScalef(float x, float y, float z);
        [DllImport("opengl32.dll")] public static extern void glPushMatrix();
        [DllImport("opengl32.dll")] public static extern void glPopMatrix();
        /// <summary>
        /// Takes 16 floats in column-major order and multiplies them onto the current matrix.
        /// </summary>
        [DllImport("opengl32.dll")] public static extern void glMultMatrixf(float[] m);
        [DllImport("opengl32.dll")] public static extern void glLineWidth(float width);
        [DllImport("opengl32.dll")] public static extern void glEnable(uint cap);
        [DllImport("opengl32.dll")] public static extern void glDisable(uint cap);
        [DllImport("opengl32.dll")] public static extern void glHint(uint target, uint mode);
        /// <summary>
        /// Returns the first of range consecutive list names, or 0 if none could be allocated;
        /// glNewList with GL_COMPILE records into such a name until glEndList.
        /// </summary>
        [DllImport("opengl32.dll")] public static extern uint glGenLists(int range);
        [DllImport("opengl32.dll")] public static extern void glNewList(uint list, uint mode);
        [DllImport("opengl32.dll")] public static extern void glEndList();
        [DllImport("opengl32.dll")] public static extern void glCallList(uint list);
        [DllImport("opengl32.dll")] public static extern void glDeleteLists(uint list, int range);
        [DllImport("opengl32.dll")] public static extern void glMatrixMode(uint mode);
        [DllImport("opengl32.dll")] public static extern void glLoadIdentity();
        [DllImport("opengl32.dll")] public static extern void glOrtho(double left, double right, double bottom, double top, double zNear, double zFar);
        [DllImport("opengl32.dll")] public static extern void glClearColor(float red, float green, float blue, float alpha);
        [DllImport("opengl32.dll")] public static extern void glClearDepth(double depth);
        [DllImport("opengl32.dll")] public static extern void glViewport(int x, int y, int width, int height);
        [DllImport("opengl32.dll")] public static extern void glBlendFunc(uint sfactor, uint dfactor);
        [DllImport("opengl32.dll")] public static extern void glClear(uint mask);
        [DllImport("opengl32.dll")] public static extern void glFlush();
        [DllImport("opengl32.dll")] public static extern void glFinish();
        [DllImport("opengl32.dll")] public static extern void glColorMaterial(uint face, uint mode);
        [DllImport("opengl32.dll")] public static extern void glMaterialfv(uint face, uint pname, float[] param);
        [DllImport("opengl32.dll")] public static extern void glMaterialf(uint face, uint pname, float param);
        [DllImport("opengl32.dll")] public static extern void glLightModelfv(uint pname, float[] param);
        [DllImport("opengl32.dll")] public static extern void glLightfv(uint light, uint pname, float[] param);

        /// <summary>
        /// The wgl calls return nonzero on success; a context can be made current only on a DC
        /// whose pixel format has been set, and wglMakeCurrent with two zero handles releases the
        /// current one.
        /// </summary>
        [DllImport("opengl32.dll")] public static extern IntPtr wglCreateContext(IntPtr hdc);
        [DllImport("opengl32.dll")] public static extern int wglDeleteContext(IntPtr hglrc);
        [DllImport("opengl32.dll")] public static extern int wglMakeCurrent(IntPtr hdc, IntPtr hglrc);
        #endregion

        #region glu32.dll
        /// <summary>
        /// fovy is in degrees and zNear must be positive.
        /// </summary>
        [DllImport("glu32.dll")] public static extern void gluPerspective(double fovy, double aspect, double zNear, double zFar);
        [DllImport("glu32.dll")] public static extern IntPtr gluNewTess();
        [DllImport("glu32.dll")] public static extern void gluDeleteTess(IntPtr tess);
        /// <summary>
        /// Overloads differ only in delegate type, which marshals as the callback pointer for the
        /// given ID.
        /// </summary>
        [DllImport("glu32.dll")] public static extern void gluTessCallback(IntPtr tess, uint which, TessCallbackBegin fn);
        [DllImport("glu32.dll")] public static extern void gluTessCallback(IntPtr tess, uint which, TessCallbackEnd fn);
        [DllImport("glu32.dll")] public static extern void gluTessCallback(IntPtr tess, uint which, TessCallbackVertex fn);
        [DllImport("glu32.dll")] public static extern void gluTessCallback(IntPtr tess, uint which, TessCallbackCombine fn);
        [DllImport("glu32.dll")] public static extern void gluTessCallback(IntPtr tess, uint which, TessCallbackError fn);
        [DllImport("glu32.dll")] public static extern void gluTessBeginPolygon(IntPtr tess, IntPtr polygonData);
        [DllImport("glu32.dll")] public static extern void gluTessBeginContour(IntPtr tess);
        [DllImport("glu32.dll")] public static extern void gluTessEndContour(IntPtr tess);
        [DllImport("glu32.dll")] public static extern void gluTessEndPolygon(IntPtr tess);
        /// <summary>
        /// coords carries x, y and z; data is the pointer later passed to the vertex callback as
        /// vertexData.
        /// </summary>
        [DllImport("glu32.dll")] public static extern void gluTessVertex(IntPtr tess, double[] coords, IntPtr data);
        #endregion

        #region user32.dll, gdi32.dll
        /// <summary>
        /// A DC from GetDC is released with ReleaseDC for the same window handle.
        /// </summary>
        [DllImport("user32.dll")] public static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")] public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        /// <summary>
        /// Returns a 1-based index of the closest format, or 0 on failure; SetPixelFormat applies
        /// it and can be called only once per window.
        /// </summary>
        [DllImport("gdi32.dll")] public static extern int ChoosePixelFormat(IntPtr hdc, [In] PIXELFORMATDESCRIPTOR pfd);
        [DllImport("gdi32.dll")] public static extern int SetPixelFormat(IntPtr hdc, int iPixelFormat, [In] PIXELFORMATDESCRIPTOR pfd);
        /// <summary>
        /// Swaps front and back buffers, so the pixel format needs double buffering.
        /// </summary>
        [DllImport("gdi32.dll")] public static extern int SwapBuffers(IntPtr hdc);
        #endregion
    }
}
