/*
 * Provides a Windows Forms control that renders through OpenGL by drawing straight into its
 * window's device context. The GDI device context and WGL rendering context are created lazily on
 * the first paint, after which the context-created and initialize handlers run. Every later paint
 * makes the context current, calls the draw handler and swaps buffers. If setup fails, paints go
 * to a failure handler or a plain background fill instead. Resizing and ReInitializeOpenGL rerun
 * the initialize handler, and disposal raises the released event before both contexts are freed.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using System.Drawing;

namespace OpenGL
{
    /// <summary>
    /// Plain data record for one vertex: a type code in m_iType, position, normal, RGB colour and
    /// alpha; it has no behaviour and the control itself never reads it.
    /// </summary>
    public class OpenGLVertex
    {
        public const uint GL_END = 0xFFFFFFFF;

        public const uint GL_NONE = 0xFFFFFFFE;

        public uint m_iType;

        public double m_dX, m_dY, m_dZ;

        public double m_dNX, m_dNY, m_dNZ;

        public float m_fR, m_fG, m_fB;

        public float m_fAlpha;
    }

    /// <summary>
    /// An OpenGL enabled control class.
    /// </summary>
    public class OpenGLControl : UserControl
    {

        /// <summary>
        /// Both handles are zero, or both are set once setup succeeds. A non-zero m_hRC is the test
        /// every method uses for a ready context, and failed setup always clears m_hDC again.
        /// </summary>
        private IntPtr m_hDC;
        private IntPtr m_hRC;



        /// <summary>
        /// The class constructor.
        /// </summary>
        public OpenGLControl()
            : base()
        {
            m_hDC = IntPtr.Zero;
            m_hRC = IntPtr.Zero;

            // UserPaint routes all drawing through OnPaint. OptimizedDoubleBuffer is off so frames
            // go to the window DC rather than an off-screen bitmap; the pixel format's own back
            // buffer and SwapBuffers take its place.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
        }


        /// <summary>
        /// Dispose the control, release resources.
        /// </summary>
        /// <param name="bDisposing"></param>
        protected override void Dispose(bool bDisposing)
        {
            // Contexts are freed only on an explicit Dispose, not from the finalizer path.
            if (bDisposing)
            {
                ReleaseContexts();
            }

            base.Dispose(bDisposing);
        }


        private void SetupOpenGLContext()
        {
            // Frees any earlier contexts first, so calling setup again cannot leave a DC or RC
            // behind.
            ReleaseContexts();

            /* get the device context (DC) */
            m_hDC = OGL.GetDC(this.Handle);

            // GetDC gives no handle on failure: then no RC is created, so OnPaint takes the
            // failure path.
            if (m_hDC == IntPtr.Zero)
            {
                return;
            }

            /* set the pixel format for the DC */
            PIXELFORMATDESCRIPTOR pfd = new PIXELFORMATDESCRIPTOR();
            // 40 is the byte size of the explicit layout below.
            pfd.nSize = 40;
            pfd.nVersion = 1;
            pfd.dwFlags = 37; // PFD_DRAW_TO_WINDOW | PFD_SUPPORT_OPENGL | PFD_DOUBLEBUFFER
            pfd.iPixelType = 0; // PFD_TYPE_RGBA
            // Asks for 24 colour bits and 32 depth bits. ChoosePixelFormat returns the closest
            // format the driver offers, which may differ, and returns 0 when none fits.
            pfd.cColorBits = 24;
            pfd.cRedBits = 0;
            pfd.cRedShift = 0;
            pfd.cGreenBits = 0;
            pfd.cGreenShift = 0;
            pfd.cBlueBits = 0;
            pfd.cBlueShift = 0;
            pfd.cAlphaBits = 0;
            pfd.cAlphaShift = 0;
            pfd.cAccumBits = 0;
            pfd.cAccumRedBits = 0;
            pfd.cAccumGreenBits = 0;
            pfd.cAccumBlueBits = 0;
            pfd.cAccumAlphaBits = 0;
            pfd.cDepthBits = 32;
            pfd.cStencilBits = 0;
            pfd.cAuxBuffers = 0;
            pfd.iLayerType = 0; // PFD_MAIN_PLANE
            pfd.bReserved = 0;
            pfd.dwLayerMask = 0;
            pfd.dwVisibleMask = 0;
            pfd.dwDamageMask = 0;

            int pixelFormatIndex = OGL.ChoosePixelFormat(m_hDC, pfd);
            if (pixelFormatIndex == 0)
            {
                OGL.ReleaseDC(this.Handle, m_hDC);
                m_hDC = IntPtr.Zero;
                return;
            }

            OGL.SetPixelFormat(m_hDC, pixelFormatIndex, pfd);

            /* create the render context (RC) */
            m_hRC = OGL.wglCreateContext(m_hDC);
            // Without an RC the DC is given back and m_hRC stays zero, so each later paint retries
            // setup and then draws the failure path.
            if (m_hRC == IntPtr.Zero)
            {
                OGL.ReleaseDC(this.Handle, m_hDC);
                m_hDC = IntPtr.Zero;
                return;
            }

        }






        /// <summary>
        /// Order matters: the released handler runs first, while both handles are still valid and
        /// the context can be made current; only then is the DC released and the RC deleted.
        /// </summary>
        private void ReleaseContexts()
        {
            /* say we are releasing the context */
            if (m_hRC != IntPtr.Zero)
                CallOnOpenGLContextReleased();

            /* release the DC and the RC */
            if (m_hDC != IntPtr.Zero)
            {
                OGL.ReleaseDC(this.Handle, m_hDC);
                m_hDC = IntPtr.Zero;
            }

            if (m_hRC != IntPtr.Zero)
            {
                OGL.wglDeleteContext(m_hRC);
                m_hRC = IntPtr.Zero;
            }

        }


        /// <summary>
        /// We don't want to draw the background, so don't call the base method.
        /// That stops windows drawing the background and clears the control nicely. 
        /// Later on of course, we'll be drawing the whole surface ourselves.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //  Don't call the base method.
        }

        /// <summary>
        /// OnPaint out override actually draws our OpenGL scene.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            /* is the RC invalid? */
            if (m_hRC == IntPtr.Zero)
            {
                // Setup waits for the first paint, when the window handle exists. The created
                // handler runs before the initialize handler, and both run only after success.
                SetupOpenGLContext();

                if (m_hRC != IntPtr.Zero)
                {
                    /* all is set up, call the from load function */
                    CallOnOpenGLContextCreated();

                    /* run drawing setup code */
                    CallInitializeOpenGLHandler();
                }
            }

            /* draw the GDI graphics */
            if (m_hRC == IntPtr.Zero)
            {
                // Returning here means SwapBuffers is never called without a DC.
                CallOpenGLFailureDraw(e);

                return;
            }


            /* draw with OpenGL */
            CallOpenGLDrawHandler(e);

            /* complete the drawing */
            OGL.SwapBuffers(m_hDC);
        }

        /// <summary>
        /// Called when the control has been resized.
        /// </summary>
        /// <param name="e">Event args, standard windows control event data.</param>
        /// <remarks>
        /// The size of the control does not represent the size of the drawing surface.
        /// The gl object must be queried for an updated drawing surface viewport size.
        /// </remarks>
        protected override void OnSizeChanged(EventArgs e)
        {
            //	Call the overrided method.
            base.OnSizeChanged(e);

            // Let OpenGL know that the viewport may have been changed.
            if (m_hRC != IntPtr.Zero)
                CallInitializeOpenGLHandler();

            // Repaints after every size change; if no context exists yet, that paint also creates
            // it and runs the initialize handler.
            Invalidate();
        }


        /// <summary>
        /// A delegate function performing GDI drawing.
        /// </summary>
        /// <param name="e">The paint event.</param>
        protected void OpenGLFailureDraw(PaintEventArgs e)
        {
            /* get the graphics object */
            Graphics graphics = e.Graphics;

            /* fill with the background colour */
            SolidBrush backBrush = new SolidBrush(this.BackColor);
            // Background painting is suppressed, so this fill over the whole control is what
            // covers stale window content.
            graphics.FillRectangle(backBrush, 0, 0, this.Width, this.Height);
            backBrush.Dispose();
        }

        /// <summary>
        /// Call this function if you have changed something in OpenGL scene and want to reset it (i.e. after changing GLCapabilities).
        /// </summary>
        public void ReInitializeOpenGL()
        {
            // Without a context nothing is done, since the next successful setup in OnPaint runs
            // the initialize handler anyway.
            if (m_hRC != IntPtr.Zero)
            {
                CallInitializeOpenGLHandler();
                Invalidate();
            }
        }

        #region Event calling methods

        /// <summary>
        /// Calls the OnOpenGLContextCreated event.
        /// </summary>
        protected virtual void CallOnOpenGLContextCreated()
        {
            // The event is copied to a local before the null check, so a handler removed in
            // between cannot cause a null call. The context is made current first so the handler
            // can issue OpenGL calls directly, which matters when several controls share a thread.
            EventHandler eventHandler = this.OnOpenGLContextCreated;
            if (eventHandler != null)
            {
                OGL.wglMakeCurrent(m_hDC, m_hRC);
                eventHandler(this, null);
            }
        }

        /// <summary>
        /// Calls the OnOpenGLContextReleased event.
        /// </summary>
        protected virtual void CallOnOpenGLContextReleased()
        {
            // Reached from ReleaseContexts only while both handles are still set, so making the
            // context current here is valid.
            EventHandler eventHandler = this.OnOpenGLContextReleased;
            if (eventHandler != null)
            {
                OGL.wglMakeCurrent(m_hDC, m_hRC);
                eventHandler(this, null);
            }
        }

        /// <summary>
        /// Calls the InitializeOpenGLHandler delegate.
        /// </summary>
        protected virtual void CallInitializeOpenGLHandler()
        {
            // Runs on context creation, on resize and from ReInitializeOpenGL, each time with the
            // context made current.
            EventHandler eventHandler = this.OnInitializeOpenGL;
            if (eventHandler != null)
            {
                OGL.wglMakeCurrent(m_hDC, m_hRC);
                eventHandler(this, null);
            }
        }

        /// <summary>
        /// Calls the OpenGLFailureDraw delegate.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void CallOpenGLFailureDraw(PaintEventArgs e)
        {
            // No context is made current here, because this path runs only when none exists;
            // without a handler the default background fill is used.
            PaintEventHandler eventHandler = this.OnOpenGLFailureDraw;
            if (eventHandler != null)
                eventHandler(this, e);
            else
                OpenGLFailureDraw(e);
        }

        /// <summary>
        /// Calls the OpenGLDraw delegate.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void CallOpenGLDrawHandler(PaintEventArgs e)
        {
            // With no draw handler nothing is drawn, yet OnPaint still swaps buffers.
            PaintEventHandler eventHandler = this.OnOpenGLDraw;
            if (eventHandler != null)
            {
                OGL.wglMakeCurrent(m_hDC, m_hRC);
                eventHandler(this, e);
            }
        }

        #endregion

        #region Component Designer Events

        /// <summary>
        /// Called after the OpenGL context has been created.
        /// </summary>
        [Category("OpenGL"), DescriptionAttribute("Called after the OpenGL context has been created.")]
        public event EventHandler OnOpenGLContextCreated;

        /// <summary>
        /// Called before the OpenGL context is released.
        /// </summary>
        [Category("OpenGL"), DescriptionAttribute("Called before the OpenGL context is released.")]
        public event EventHandler OnOpenGLContextReleased;

        /// <summary>
        /// Called whenever the OpenGL initialization should occur.
        /// The handler should contain OpenGL scene initialization code.
        /// </summary>
        [Category("OpenGL"), DescriptionAttribute("Called whenever the OpenGL initialization should occur. The handler should contain OpenGL scene initialization code.")]
        public event EventHandler OnInitializeOpenGL;

        /// <summary>
        /// Called if the OpenGL initialization failed.
        /// The handler should contain GDI drawing code that is shown
        /// if the OpenGL drawing can not be performed (i.e. on OpenGL initialization failure).
        /// </summary>
        [Category("OpenGL"), DescriptionAttribute("Called if the OpenGL initialization failed. The handler should contain GDI drawing code that is shown if the OpenGL drawing can not be performed (i.e. on OpenGL initialization failure).")]
        public event PaintEventHandler OnOpenGLFailureDraw;

        /// <summary>
        /// Called whenever the OpenGL drawing should occur.
        /// The handler should contain OpenGL scene drawing code.
        /// </summary>
        [Category("OpenGL"), DescriptionAttribute("Called whenever the OpenGL drawing should occur. The handler should contain OpenGL scene drawing code.")]
        public event PaintEventHandler OnOpenGLDraw;

        #endregion

    }

    /// <summary>
    /// Explicit offsets reproduce the Win32 PIXELFORMATDESCRIPTOR layout byte for byte for the
    /// native calls in SetupOpenGLContext: two 2-byte fields, one 4-byte field, then 20 single-byte
    /// fields from offset 8 to 27.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public class PIXELFORMATDESCRIPTOR
    {
        [FieldOffset(0)]
        public ushort nSize;

        [FieldOffset(2)]
        public ushort nVersion;

        [FieldOffset(4)]
        public uint dwFlags;

        [FieldOffset(8)]
        public byte iPixelType;

        [FieldOffset(9)]
        public byte cColorBits;

        [FieldOffset(10)]
        public byte cRedBits;

        [FieldOffset(11)]
        public byte cRedShift;

        [FieldOffset(12)]
        public byte cGreenBits;

        [FieldOffset(13)]
        public byte cGreenShift;

        [FieldOffset(14)]
        public byte cBlueBits;

        [FieldOffset(15)]
        public byte cBlueShift;

        [FieldOffset(16)]
        public byte cAlphaBits;

        [FieldOffset(17)]
        public byte cAlphaShift;

        [FieldOffset(18)]
        public byte cAccumBits;

        [FieldOffset(19)]
        public byte cAccumRedBits;

        [FieldOffset(20)]
        public byte cAccumGreenBits;

        [FieldOffset(21)]
        public byte cAccumBlueBits;

        [FieldOffset(22)]
        public byte cAccumAlphaBits;

        [FieldOffset(23)]
        public byte cDepthBits;

        [FieldOffset(24)]
        public byte cStencilBits;

        [FieldOffset(25)]
        public byte cAuxBuffers;

        [FieldOffset(26)]
        public sbyte iLayerType;

        [FieldOffset(27)]
        public byte bReserved;

        /// <summary>
        /// The three masks sit on 4-byte boundaries at 28, 32 and 36, so the structure ends at 40,
        /// matching nSize.
        /// </summary>
        [FieldOffset(28)]
        public uint dwLayerMask;

        [FieldOffset(32)]
        public uint dwVisibleMask;

        [FieldOffset(36)]
        public uint dwDamageMask;


    }
}
