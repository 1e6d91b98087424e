/*
 * OpenGL constants under a second name, for the perspective view. Values from GL/gl.h; the ones
 * OGL also has are taken from there.
 */
namespace OpenGL
{
    /// <summary>
    /// Static holder of uint constants: the first group takes its values from OGL's own constants,
    /// so both names carry the same numbers, and the lighting group is given as literal values.
    /// </summary>
    public static class OGLConstants
    {
        public const uint GL_LINES                      = OGL.GL_LINES;
        public const uint GL_LINE_STRIP                 = OGL.GL_LINE_STRIP;
        public const uint GL_POLYGON                    = OGL.GL_POLYGON;
        public const uint GL_COMPILE                    = OGL.GL_COMPILE;
        public const uint GL_LINE_SMOOTH                = OGL.GL_LINE_SMOOTH;
        public const uint GL_POLYGON_SMOOTH             = OGL.GL_POLYGON_SMOOTH;
        public const uint GL_DEPTH_TEST                 = OGL.GL_DEPTH_TEST;
        public const uint GL_BLEND                      = OGL.GL_BLEND;
        public const uint GL_SRC_ALPHA                  = OGL.GL_SRC_ALPHA;
        public const uint GL_ONE_MINUS_SRC_ALPHA        = OGL.GL_ONE_MINUS_SRC_ALPHA;
        public const uint GL_MODELVIEW                  = OGL.GL_MODELVIEW;
        public const uint GL_PROJECTION                 = OGL.GL_PROJECTION;
        public const uint GL_COLOR_BUFFER_BIT           = OGL.GL_COLOR_BUFFER_BIT;
        public const uint GL_DEPTH_BUFFER_BIT           = OGL.GL_DEPTH_BUFFER_BIT;

        // lighting and material
        public const uint GL_LIGHTING                   = 0x0B50;
        /// <summary>
        /// The three light-model names are parameters for glLightModel, not capabilities for
        /// glEnable like GL_LIGHTING above.
        /// </summary>
        public const uint GL_LIGHT_MODEL_LOCAL_VIEWER   = 0x0B51;
        public const uint GL_LIGHT_MODEL_TWO_SIDE       = 0x0B52;
        public const uint GL_LIGHT_MODEL_AMBIENT        = 0x0B53;
        public const uint GL_COLOR_MATERIAL             = 0x0B57;
        public const uint GL_NORMALIZE                  = 0x0BA1;
        /// <summary>
        /// GL_FRONT_AND_BACK picks the faces for glMaterial or glColorMaterial;
        /// GL_AMBIENT_AND_DIFFUSE below is accepted only by those material calls, not by glLight.
        /// </summary>
        public const uint GL_FRONT_AND_BACK             = 0x0408;
        public const uint GL_DIFFUSE                    = 0x1201;
        public const uint GL_SPECULAR                   = 0x1202;
        public const uint GL_POSITION                   = 0x1203;
        public const uint GL_EMISSION                   = 0x1600;
        public const uint GL_SHININESS                  = 0x1601;
        public const uint GL_AMBIENT_AND_DIFFUSE        = 0x1602;
        /// <summary>
        /// Light names follow the OpenGL rule GL_LIGHTi = GL_LIGHT0 + i, which is why GL_LIGHT1 is
        /// one more.
        /// </summary>
        public const uint GL_LIGHT0                     = 0x4000;
        public const uint GL_LIGHT1                     = 0x4001;
    }
}
