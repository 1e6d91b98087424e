/*
 * Shows the workpiece's unwrapped shells in an OpenGL control as a flat orthographic view that the
 * middle mouse button pans and the wheel zooms. The view is held as a world-space centre and a
 * scale in world units per pixel. The OpenGL initialize handler turns these two into the
 * projection, so every zoom or pan calls ReInitializeOpenGL before the next draw shows it.
 * SetControl must run before any other member touches m_Ctrl, and SetWorkpiece must run before a
 * draw or ZoomToFit reads m_Wpc. The draw handler paints two axis lines and then each unwrap
 * shell's surfaces.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Geometry;
using OpenGL;
using GalnoNix;

namespace Easy3DDesigner
{
  public class CUnwrapViewHandler
  {
    private CEasy3DWpc                m_Wpc;
    public OpenGLControl              m_Ctrl;
    /// <summary>
    /// World point drawn at the middle of the control; it is saved and loaded together with the
    /// scale.
    /// </summary>
    public C2DPoint                   m_ptViewCenter = new C2DPoint();
    /// <summary>
    /// World units per pixel. The visible width is m_dScale times the control width, so a larger
    /// value shows more of the workpiece, smaller.
    /// </summary>
    public double                     m_dScale       = 1;

    // Mouse interaction
    Point m_ptBtnDown;
    /// <summary>
    /// Last pointer position during a press; mouse down resets it to the press position.
    /// </summary>
    Point m_ptWinDragEnd;
    /// <summary>
    /// View centre at the middle-button press. Each pan is measured from it and not from the
    /// previous move, so rounding does not add up over many moves.
    /// </summary>
    C2DPoint           m_ptOrigViewCenter = new C2DPoint();
    /// <summary>
    /// The button that started the current press, or None between presses; only one press is
    /// tracked at a time.
    /// </summary>
    MouseButtons       m_DownBtn          = MouseButtons.None;

    private bool                      m_bMouseOver   = false;
    private EWorkMode                 m_eWorkMode    = EWorkMode.Pointer;
    public CEditContext               m_EC           = null;

    public CUnwrapViewHandler()
    {
    }

    /// <summary>
    /// Hooks every OpenGL, resize and mouse handler of this class to the control and keeps the
    /// shared edit context.
    /// </summary>
    public void SetControl(OpenGLControl OGCtrl, CEditContext EC, CSnapPointHandler Snapper)
    {
      m_Ctrl = OGCtrl;
      m_Ctrl.OnOpenGLContextCreated += OnOGLPan_OpenGLContextCreated;
      m_Ctrl.OnOpenGLContextReleased += OnOGLPan_OpenGLContextReleased;
      m_Ctrl.OnInitializeOpenGL += OnOGLPan_InitializeOpenGL;
      m_Ctrl.OnOpenGLDraw += OnOGLPan_OpenGLDraw;
      m_Ctrl.Resize += OnOGLPan_Resize;
      m_Ctrl.MouseWheel += OnOGLPan_MouseWheel;
      m_Ctrl.MouseEnter += OnOGLPan_MouseEnter;
      m_Ctrl.MouseLeave += OnOGLPan_MouseLeave;
      m_Ctrl.MouseDown += OnOGLPan_MouseDown;
      m_Ctrl.MouseMove += OnOGLPan_MouseMove;
      m_Ctrl.MouseUp += OnOGLPan_MouseUp;

      m_EC = EC;
    }

    public void SetWorkpiece(CEasy3DWpc Wpc)
    {
      m_Wpc = Wpc;
    }

    /// <summary>
    /// Writes the centre and then the scale; LoadSettings reads them in this same order, so the two
    /// must change together.
    /// </summary>
    public EWRRResult SaveSettings(System.IO.BinaryWriter W)
    {
      m_ptViewCenter.Save(W);
      W.Write(m_dScale);
      return EWRRResult.OK;
    }

    public EWRRResult LoadSettings(System.IO.BinaryReader R)
    {
      m_ptViewCenter.Load(R);
      m_dScale = R.ReadDouble();
      return EWRRResult.OK;
    }

    /// <summary>
    /// Repaints only when the mode really changes.
    /// </summary>
    public void SetWorkMode(EWorkMode eMode)
    {
      if (m_eWorkMode != eMode)
      {
        m_eWorkMode = eMode;
        m_Ctrl.Invalidate();
      }
    }
    
    /// <summary>
    /// Maps a control pixel to world coordinates with the same centre and scale as the projection.
    /// With width 400, scale 0.5 and centre x 10, pixel x 0 gives 10 + 0.25 * (0 - 400) = -90, the
    /// left edge, and pixel 200 gives 10. Y grows downward, as in window coordinates.
    /// </summary>
    private C2DPoint ToRealWorldCoord(Point Pt)
    {
      C2DPoint R = new C2DPoint(m_ptViewCenter.dX + 0.5 * m_dScale * (2 * Pt.X - m_Ctrl.Width),
                                m_ptViewCenter.dY + 0.5 * m_dScale * (2 * Pt.Y - m_Ctrl.Height));
      return R;
    }

    /// <summary>
    /// Centres the view on the shells' bounding box and uses the scale of the tighter axis plus a
    /// 10% margin. A 200 by 100 box in a 400 by 400 control gives max(0.5, 0.25) * 1.1 = 0.55, so
    /// 220 units show across. An empty box resets the view to the origin at one unit per pixel. The
    /// projection is not rebuilt here; callers reinitialize the control.
    /// </summary>
    public void ZoomToFit()
    {
      System.Windows.Rect Bounds = m_Wpc.m_Shell.GetBoundRect();
      if (!Bounds.IsEmpty)
      {
        m_ptViewCenter.Assign(Bounds.Left + Bounds.Width  / 2, 
                              Bounds.Top  + Bounds.Height / 2);

        double dScaleX = Bounds.Width  / m_Ctrl.Width;
        double dScaleY = Bounds.Height / m_Ctrl.Height;
        m_dScale = Math.Max(dScaleX, dScaleY);
        m_dScale *= 1.1;
      }
      else
      {
        m_ptViewCenter.Assign(0,0);

        m_dScale = 1;
      }
    }

    private void OnOGLPan_Resize(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// A positive delta multiplies the units per pixel by 1.1, so the view zooms out; a negative
    /// delta divides by 1.1 and zooms in. The projection only changes once OpenGL is reinitialized.
    /// </summary>
    private void OnOGLPan_MouseWheel(object sender, MouseEventArgs e)
    {
      if (e.Delta > 0)
        m_dScale *= 1.1f; 
      if (e.Delta < 0)
        m_dScale /= 1.1f;

      if (e.Delta != 0)
        m_Ctrl.ReInitializeOpenGL();
    }

    private void OnOGLPan_MouseEnter(object sender, EventArgs e)
    {
      m_bMouseOver = true;
    }

    private void OnOGLPan_MouseLeave(object sender, EventArgs e)
    {
      m_bMouseOver = false;
    }

    /// <summary>
    /// Moves the centre opposite to the drag so the content follows the pointer. Dragging 20 pixels
    /// right at scale 0.5 puts the centre 10 units left of where it was at the press.
    /// </summary>
    private void HandlePanDrag(Point ptDragPos)
    {
      int iMoveX = ptDragPos.X - m_ptBtnDown.X;
      int iMoveY = ptDragPos.Y - m_ptBtnDown.Y;

      m_ptViewCenter.dX = m_ptOrigViewCenter.dX - iMoveX * m_dScale;
      m_ptViewCenter.dY = m_ptOrigViewCenter.dY - iMoveY * m_dScale;
    }

    private void OnOGLPan_MouseDown(object sender, MouseEventArgs e)
    {
      // A second button pressed during a press is ignored until the first one is released.
      if (m_DownBtn == MouseButtons.None)
      {
        m_DownBtn = e.Button;
        m_ptBtnDown.X = e.X;
        m_ptBtnDown.Y = e.Y;

        m_ptWinDragEnd.X = e.X; // No drag in progress so set this equal to mouse down position so we don't get random erratic motion
        m_ptWinDragEnd.Y = e.Y;

        switch (e.Button)
        {
          case MouseButtons.Middle:
            // Remembered so HandlePanDrag can offset from it.
            m_ptOrigViewCenter.Assign(m_ptViewCenter);
            break;
          case MouseButtons.Left:
          case MouseButtons.Right:
          case MouseButtons.None:
          case MouseButtons.XButton1:
          case MouseButtons.XButton2:
            break;
        }

        // Capture keeps the mouse moves and the release coming to this control when the pointer
        // leaves it mid-drag.
        m_Ctrl.Capture = true;
      }
    }

    private void OnOGLPan_MouseMove(object sender, MouseEventArgs e)
    {
      if (m_DownBtn != MouseButtons.None)
      {
        m_ptWinDragEnd.X = e.X;
        m_ptWinDragEnd.Y = e.Y;
      }

      switch (m_DownBtn)
      {
        // Each move recomputes the centre from the press position and redraws with a new
        // projection.
        case MouseButtons.Middle:
          HandlePanDrag(e.Location);
          m_Ctrl.ReInitializeOpenGL();
          break;
        case MouseButtons.Left:
        case MouseButtons.Right:
        case MouseButtons.None:
        default:
          break;
      }
    }

    private void OnOGLPan_MouseUp(object sender, MouseEventArgs e)
    {
      // Releasing a button other than the one that started the press leaves that press running.
      if (e.Button != m_DownBtn)
        return;

      if (m_DownBtn != MouseButtons.None)
      {
        switch (m_DownBtn)
        {
          case MouseButtons.Middle:
            // The release position gives the final pan before the press ends.
            HandlePanDrag(e.Location);
            m_Ctrl.ReInitializeOpenGL();
            break;
          case MouseButtons.None:
          case MouseButtons.Left:
          case MouseButtons.Right:
          case MouseButtons.XButton1:
          case MouseButtons.XButton2:
          default:
            break;
        }

        m_Ctrl.Capture = false;
        m_DownBtn = MouseButtons.None;
      }
    }

    private void OnOGLPan_OpenGLContextCreated(object sender, EventArgs e)
    {
    }

    private void OnOGLPan_OpenGLContextReleased(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// This also runs on ReInitializeOpenGL, so it is where the current centre and scale take
    /// effect.
    /// </summary>
    private void OnOGLPan_InitializeOpenGL(object sender, EventArgs e)
    {
      Color BgCol = m_Ctrl.BackColor;

      // Clear to the control's background colour.
      OGL.glClearColor(BgCol.R / 255.0f, m_Ctrl.BackColor.G / 255.0f, m_Ctrl.BackColor.B / 255.0f, 0);

      // Set the depth buffer clear value.
      OGL.glClearDepth(100);
      
      // Enable depth test
      OGL.glEnable(OGL.GL_DEPTH_TEST);
      OGL.glViewport(0, 0, m_Ctrl.Width, m_Ctrl.Height);

      OGL.glEnable(OGL.GL_BLEND);
      OGL.glBlendFunc(OGL.GL_SRC_ALPHA, OGL.GL_ONE_MINUS_SRC_ALPHA);

      // Set up orthographic projection
      OGL.glMatrixMode(OGL.GL_PROJECTION);
      OGL.glLoadIdentity();
      // Bottom gets the larger y and top the smaller, which flips y so world y grows down the
      // screen, matching ToRealWorldCoord. Each half-extent is half the control size times the
      // scale.
      OGL.glOrtho(m_ptViewCenter.dX - 0.5 * m_dScale * m_Ctrl.Width,
                  m_ptViewCenter.dX + 0.5 * m_dScale * m_Ctrl.Width,
                  m_ptViewCenter.dY + 0.5 * m_dScale * m_Ctrl.Height, 
                  m_ptViewCenter.dY - 0.5 * m_dScale * m_Ctrl.Height, 
                  -100, 100);
    }

    private void OnOGLPan_OpenGLDraw(object sender, PaintEventArgs e)
    {
      // Both buffers are cleared because depth testing is enabled.
      OGL.glClear(OGL.GL_COLOR_BUFFER_BIT | OGL.GL_DEPTH_BUFFER_BIT);
      OGL.glMatrixMode(OGL.GL_MODELVIEW);
      OGL.glLoadIdentity();

      DrawCoordinateGrid();
      OGL.glLineWidth(1.0f);

      OGL.glColor3f(0.3f, 0.3f, 0.6f);

      // The colour set above is the current one when each shell begins drawing.
      foreach (CSimpleUnwrapShell Shell in m_Wpc.m_Shell.m_Shells)
      {
        Shell.m_OGLSurface.DrawSurfaces();
      }

      OGL.glFlush();
      OGL.glFinish();
    }

    /// <summary>
    /// Draws a red x axis and a green y axis from the world origin, each 100 * m_dScale units long,
    /// so both stay 100 pixels long at any zoom.
    /// </summary>
    private void DrawCoordinateGrid()
    {
      OGL.glLineWidth(1.0f);

      OGL.glColor3f(1, 0, 0);
      OGL.glBegin(OGL.GL_LINES);
      OGL.glVertex3f((float)(0), 0, 0);
      OGL.glVertex3f((float)(100 * m_dScale), 0, 0);
      OGL.glEnd();

      OGL.glColor3f(0, 1, 0);
      OGL.glBegin(OGL.GL_LINES);
      OGL.glVertex3f(0, (float)(0), 0);
      OGL.glVertex3f(0, (float)(100 * m_dScale), 0);
      OGL.glEnd();
    }
  }
}
