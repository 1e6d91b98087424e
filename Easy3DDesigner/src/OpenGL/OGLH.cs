/*
 * Draws filled primitives with immediate-mode OpenGL: a disk, a circular sector, a flat ring, a
 * sphere, a cone and a capped cylinder. Each method wraps its work in glPushMatrix/glPopMatrix, so
 * the current matrix stack is left as the caller set it. Each moves the origin to (fX, fY, fZ)
 * and, except for the ring, scales a unit shape to size. Round outlines take iSlices equal cos/sin
 * steps, and the start vertex is repeated where the outline must close.
 */
using System;

namespace OpenGL
{
    internal class OGLH
    {
        #region Makra pro vykreslování primitiv

        /// <summary>
        /// Fans iSlices triangles around the center in the z = 0 plane, facing +Z. With iSlices =
        /// 4, dDelta = π/2 and the rim runs (1,0), (0,1), (−1,0), (0,−1), then back to (1,0).
        /// </summary>
        public static void glhCircle(float fX, float fY, float fZ, float fR, int iSlices)
        {
            int i;
            double dDelta = 2.0 * Math.PI / iSlices;
        
            OGL.glPushMatrix();

            OGL.glTranslatef(fX, fY, fZ);
            OGL.glScalef(fR, fR, fR);
        
            OGL.glBegin(OGL.GL_TRIANGLE_FAN);
                OGL.glNormal3f(0, 0, 1.0f);
                OGL.glVertex3f(0, 0, 0);
                OGL.glVertex3f(1, 0, 0);
                for(i=1; i<iSlices; i++)
                {
                    double x = Math.Cos(i*dDelta);
                    double y = Math.Sin(i*dDelta);

                    OGL.glVertex3f((float)x, (float)y, 0);
                }
                OGL.glVertex3f(1, 0, 0);
			OGL.glEnd();

		    OGL.glPopMatrix();
        }

        /// <summary>
        /// Angles are in degrees. glRotatef by fAngleStart turns the local frame, so the fan always
        /// starts at angle 0. Example: start 30, end 120 and iSlices 3 give dDelta = π/6, with
        /// local vertices at 0°, 30°, 60° and 90°, drawn at 30° to 120°.
        /// </summary>
        public static void glhCircSection(float fX, float fY, float fZ, float fR, float fAngleStart, float fAngleEnd, int iSlices)
        {
            int i;
            double dDelta = ((double)fAngleEnd - (double)fAngleStart) * (Math.PI/180.0) / iSlices;
        
            OGL.glPushMatrix();

            OGL.glTranslatef(fX, fY, fZ);
            OGL.glScalef(fR, fR, fR);
            OGL.glRotatef(fAngleStart, 0,0,1);

            OGL.glBegin(OGL.GL_TRIANGLE_FAN);
                OGL.glNormal3f(0, 0, 1.0f);
                OGL.glVertex3f(0, 0, 0);
                OGL.glVertex3f(1, 0, 0);
                // Runs to i == iSlices inclusive, so the last vertex lands on fAngleEnd; a sector
                // does not close back to its start.
                for(i=1; i<=iSlices; i++)
                {
                    double x = Math.Cos(i*dDelta);
                    double y = Math.Sin(i*dDelta);

                    OGL.glVertex3f((float)x, (float)y, 0);
                }
			OGL.glEnd();

		    OGL.glPopMatrix();
        }

        /// <summary>
        /// Has no glScalef because the two radii differ, so each vertex is multiplied by its radius
        /// instead. The strip alternates inner and outer points, giving two triangles per slice and
        /// closing by repeating the first pair.
        /// </summary>
        public static void glhRing(float fX, float fY, float fZ, float fRInner, float fROuter, int iSlices)
        {
            int i;
            double dDelta = 2.0 * Math.PI / iSlices;
        
            OGL.glPushMatrix();

            OGL.glTranslatef(fX, fY, fZ);
        
            OGL.glBegin(OGL.GL_TRIANGLE_STRIP);
                OGL.glNormal3f(0, 0, 1.0f);
                OGL.glVertex3f(fRInner, 0, 0);
                OGL.glVertex3f(fROuter, 0, 0);
                for(i=1; i<iSlices; i++)
                {
                    float x = (float)(fRInner * Math.Cos(i*dDelta));
                    float y = (float)(fRInner * Math.Sin(i*dDelta));
                    float x1 = (float)(fROuter * Math.Cos(i*dDelta));
                    float y1 = (float)(fROuter * Math.Sin(i*dDelta));

                    OGL.glVertex3f(x, y, 0);
                    OGL.glVertex3f(x1, y1, 0);
                }
                OGL.glVertex3f(fRInner, 0, 0);
                OGL.glVertex3f(fROuter, 0, 0);
			OGL.glEnd();

		    OGL.glPopMatrix();
        }

        /// <summary>
        /// Draws a unit sphere with +Y as the pole axis. A point at latitude lat (from +Y) and
        /// longitude lon is (sin lat·cos lon, cos lat, sin lat·sin lon), and that vector is also
        /// its normal. With iStacks = 4, dLatDelta = 45°: a top cap down to 45°, bands 45°–90° and
        /// 90°–135°, and a bottom cap from 135°.
        /// </summary>
        public static void glhSphere(float fX, float fY, float fZ, float fR, int iSlices, int iStacks)
	    {
		    int clat, clong;
		    double dLongDelta = 2.0 * Math.PI / iSlices; 
		    double dLatDelta = Math.PI / iStacks;

		    OGL.glPushMatrix();

		    OGL.glTranslatef(fX, fY, fZ);
		    OGL.glScalef(fR, fR, fR);

		    double sin_lat, sin_lat1, cos_lat, cos_lat1;
		    double x, z, x1, z1;

		    sin_lat1 = Math.Sin(dLatDelta);
		    cos_lat1 = Math.Cos(dLatDelta);

		    // The top cap fans from the north pole to the first ring; the negated z walks this
		    // ring in the opposite longitude direction to the bands and the bottom cap.
		    OGL.glBegin(OGL.GL_TRIANGLE_FAN);
				OGL.glNormal3f(0, 1, 0);
				OGL.glVertex3f(0, 1, 0);
				OGL.glNormal3f((float)sin_lat1, (float)cos_lat1, 0);
				OGL.glVertex3f((float)sin_lat1, (float)cos_lat1, 0);

				for(clong=1; clong<iSlices; clong++)
				{
					x = sin_lat1*Math.Cos(clong*dLongDelta);
					z = -sin_lat1*Math.Sin(clong*dLongDelta);
					OGL.glNormal3f((float)x, (float)cos_lat1, (float)z);
					OGL.glVertex3f((float)x, (float)cos_lat1, (float)z);
				}
				OGL.glNormal3f((float)sin_lat1, (float)cos_lat1, 0);
				OGL.glVertex3f((float)sin_lat1, (float)cos_lat1, 0);
		    OGL.glEnd();

		    // Bands run for clat = 1 … iStacks−2 because the caps take the first and last stack;
		    // each strip pairs a point on ring clat+1 with one on ring clat.
		    for(clat=1; clat<(iStacks-1); clat++)
		    {
				sin_lat = Math.Sin(clat*dLatDelta);
				cos_lat = Math.Cos(clat*dLatDelta);
				sin_lat1 = Math.Sin((clat+1)*dLatDelta);
				cos_lat1 = Math.Cos((clat+1)*dLatDelta);

				OGL.glBegin(OGL.GL_QUAD_STRIP);
					OGL.glNormal3f((float)sin_lat1, (float)cos_lat1, 0);
					OGL.glVertex3f((float)sin_lat1, (float)cos_lat1, 0);
					OGL.glNormal3f((float)sin_lat, (float)cos_lat, 0);
					OGL.glVertex3f((float)sin_lat, (float)cos_lat, 0);
					for(clong=1; clong<iSlices; clong++)
					{
						x = sin_lat*Math.Cos(clong*dLongDelta);
						z = sin_lat*Math.Sin(clong*dLongDelta);
						x1 = sin_lat1*Math.Cos(clong*dLongDelta);
						z1 = sin_lat1*Math.Sin(clong*dLongDelta);
						OGL.glNormal3f((float)x1, (float)cos_lat1, (float)z1);
						OGL.glVertex3f((float)x1, (float)cos_lat1, (float)z1);
						OGL.glNormal3f((float)x, (float)cos_lat, (float)z);
						OGL.glVertex3f((float)x, (float)cos_lat, (float)z);
					}
					OGL.glNormal3f((float)sin_lat1, (float)cos_lat1, 0);
					OGL.glVertex3f((float)sin_lat1, (float)cos_lat1, 0);
					OGL.glNormal3f((float)sin_lat, (float)cos_lat, 0);
					OGL.glVertex3f((float)sin_lat, (float)cos_lat, 0);
				OGL.glEnd();
			}

			sin_lat = Math.Sin(dLatDelta);
			// Since cos(π − d) = −cos d, this is the ring one step above the south pole.
			cos_lat = -Math.Cos(dLatDelta);

			OGL.glBegin(OGL.GL_TRIANGLE_FAN);
				OGL.glNormal3f(0, -1, 0);
				OGL.glVertex3f(0, -1, 0);
				// Here sin_lat1 equals sin(dLatDelta) either way: it is left over from the top cap
				// when no band ran (iStacks ≤ 2), or it is sin((iStacks−1)·dLatDelta) = sin(π −
				// dLatDelta).
				OGL.glNormal3f((float)sin_lat1, (float)cos_lat, 0);
				OGL.glVertex3f((float)sin_lat1, (float)cos_lat, 0);

				for(clong=1; clong<iSlices; clong++)
				{
					x = sin_lat*Math.Cos(clong*dLongDelta);
					z = sin_lat*Math.Sin(clong*dLongDelta);
					OGL.glNormal3f((float)x, (float)cos_lat, (float)z);
					OGL.glVertex3f((float)x, (float)cos_lat, (float)z);
				}
				OGL.glNormal3f((float)sin_lat1, (float)cos_lat, 0);
				OGL.glVertex3f((float)sin_lat1, (float)cos_lat, 0);
			OGL.glEnd();

		    OGL.glPopMatrix();
	    }

	    /// <summary>
	    /// Scales a unit cone so the base disk has radius fR in the y = 0 plane, faces −Y, and the
	    /// apex sits at fHeight on +Y.
	    /// </summary>
	    public static void glhCone(float fX, float fY, float fZ, float fR, float fHeight, int iSlices)
        {
            int i;
            double x, y;
            double dDelta = 2.0*Math.PI / iSlices;

            OGL.glPushMatrix();

            OGL.glTranslatef(fX, fY, fZ);
            OGL.glScalef(fR, fHeight, fR);

            OGL.glBegin(OGL.GL_TRIANGLE_FAN);
                OGL.glNormal3f(0, -1, 0);
                OGL.glVertex3f(0,0,0);
			    OGL.glVertex3f(1,0,0);
                for(i=1;i<iSlices;i++)
                {
                    x = Math.Cos(i*dDelta);
                    y = Math.Sin(i*dDelta);
                    OGL.glVertex3f((float)x,0,(float)y);
                }
                OGL.glVertex3f(1,0,0);
            OGL.glEnd();

            double prex = 1, prey = 0;

            // Each pass makes one triangle from the previous rim point through the apex to the
            // current rim point. On i = 0 both rim points are (1,0), so that first triangle has
            // zero area; the last pass closes the wall back at angle 0. The rim points carry the
            // side's normal, which leans out and up.
            OGL.glBegin(OGL.GL_TRIANGLES);
                for(i=0;i<=iSlices;i++)
                {
                    OGL.glNormal3f((float)prex,1,(float)prey);
                    OGL.glVertex3f((float)prex,0,(float)prey);
                    OGL.glVertex3f(0,1,0);

                    x = Math.Cos(i*dDelta);
                    y = Math.Sin(i*dDelta);
                    OGL.glNormal3f((float)x,1,(float)y);
                    OGL.glVertex3f((float)x,0,(float)y);
				    prex = x;
                    prey = y;
                }
		    OGL.glEnd();

            OGL.glPopMatrix();
        }

        /// <summary>
        /// Draws a unit cylinder from y = 0 to y = 1, scaled to radius fR and height fHeight:
        /// bottom cap facing −Y, top cap facing +Y, then the side.
        /// </summary>
        public static void glhCylinder(float fX, float fY, float fZ, float fR, float fHeight, int iSlices)
        {
            int i;
            double x, y;
            double dDelta = 2.0*Math.PI / iSlices;

            OGL.glPushMatrix();

				OGL.glTranslatef(fX, fY, fZ);
				OGL.glScalef(fR, fHeight, fR);

				OGL.glBegin(OGL.GL_TRIANGLE_FAN);
					OGL.glNormal3f(0, -1, 0);
					OGL.glVertex3f(0,0,0);
					OGL.glVertex3f(1,0,0);
					for(i=1;i<iSlices;i++)
					{
						x = Math.Cos(i*dDelta);
						y = Math.Sin(i*dDelta);
						OGL.glVertex3f((float)x,0,(float)y);
					}
					OGL.glVertex3f(1,0,0);
				OGL.glEnd();

				OGL.glBegin(OGL.GL_TRIANGLE_FAN);
					OGL.glNormal3f(0, 1, 0);
					OGL.glVertex3f(0,1,0);
					OGL.glVertex3f(1,1,0);
					for(i=1;i<iSlices;i++)
					{
						// the other way round than the bottom cap, so that the top cap faces +Y
						x = Math.Cos(i*dDelta);
						y = -Math.Sin(i*dDelta);
						OGL.glVertex3f((float)x,1,(float)y);
					}
					OGL.glVertex3f(1,1,0);
				OGL.glEnd();

				double prex = 1, prey = 0;

				// Each pass emits the previous and current rim pairs, each with its radial normal;
				// on i = 0 both pairs are at angle 0, giving a zero-width quad.
				OGL.glBegin(OGL.GL_QUAD_STRIP);
					for(i=0;i<iSlices;i++)
					{
						OGL.glNormal3f((float)prex, 0, (float)prey);
						OGL.glVertex3f((float)prex, 0, (float)prey);
						OGL.glVertex3f((float)prex, 1, (float)prey);
						x = Math.Cos(i*dDelta);
						y = Math.Sin(i*dDelta);
						OGL.glNormal3f((float)x, 0, (float)y);
						OGL.glVertex3f((float)x, 0, (float)y);
						OGL.glVertex3f((float)x, 1, (float)y);
						prex = x;
						prey = y;
					}
					// The final pair at angle 0 closes the wall from the last slice back to the
					// start.
					OGL.glNormal3f(1, 0, 0);
					OGL.glVertex3f(1, 0, 0);
					OGL.glVertex3f(1, 1, 0);
				OGL.glEnd();
			OGL.glPopMatrix();
        }
        #endregion
    }

}
