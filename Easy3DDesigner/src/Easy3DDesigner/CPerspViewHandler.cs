/*
 * Drives a perspective OpenGL view of a workpiece. It keeps camera position, rotation, rotation
 * pivot, a field-of-view factor and a marker scale, and turns wheel, middle-drag and right-drag
 * input into changes of that camera. It draws the top and bottom surfaces, the wrap, links, the
 * selected burn section and mode-specific markers. SetControl must run first, because it hooks
 * every handler to the control and stores the edit context and snapper. SetWorkpiece supplies the
 * workpiece that ResetView, InitializeOpenGL and all drawing read. The camera transform is built
 * only in InitializeOpenGL, on the projection matrix, so camera edits call the control's
 * ReInitializeOpenGL instead of just repainting.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Windows;
using Geometry;
using Point = System.Drawing.Point;

namespace Easy3DDesigner
{
    public class CPerspViewHandler
    {
        /// <summary>
        /// Workpiece being shown. It stays null until SetWorkpiece, yet ResetView,
        /// InitializeOpenGL, CancelOpenOp and every draw routine dereference it.
        /// </summary>
        private CEasy3DWpc m_Wpc = null;

        // Ссылка на 3-D отображение
        public OpenGL.OpenGLControl m_Ctrl;

        // Положение камеры
        public C3DPoint m_ptCameraPos;
        /// <summary>
        /// Camera rotation in degrees. InitializeOpenGL applies dX as a tilt about the X axis and
        /// dZ as a spin about Z; dY is saved and loaded but never applied.
        /// </summary>
        public C3DPoint m_ptCameraRot;
        /// <summary>
        /// World point the camera rotation pivots around. ResetView puts it at the centre of the
        /// profile bounds, halfway through the thickness.
        /// </summary>
        public C3DPoint m_ptRotCenter;
        /// <summary>
        /// Not an angle by itself: the vertical field of view in degrees is m_dFOV / 1000 * control
        /// height. With 20 and a 500 px control that gives 10°.
        /// </summary>
        public double m_dFOV;
        /// <summary>
        /// Size factor for markers, link lines and axes. The mouse wheel changes it together with
        /// the camera distance.
        /// </summary>
        public double m_dScale;

        // Вспомогательные переменные для DRAG'а камерой
        private Point m_ptBtnDown;
        /// <summary>
        /// Snapshot taken at button-down: the camera position for a middle drag or the rotation for
        /// a right drag. Drag handlers rebuild from it plus the total mouse offset, so repeated
        /// moves do not accumulate. One field serves both, because only one drag is tracked at a
        /// time.
        /// </summary>
        private C3DPoint m_ptOrigCamVal;
        /// <summary>
        /// Button that started the current drag. None means the mouse is only hovering.
        /// </summary>
        private MouseButtons m_DownBtn = MouseButtons.None;

        // Текущий режим выполнения
        private EWorkMode m_eWorkMode = EWorkMode.Pointer;

        // Подсказка по сегменту
        private C2DSegment m_HoverSeg = null;

        // Position of suggested MPoint
        private CMatchPoint m_SuggestMatchPt = null;
 
        // Автопривязчик
        private CSnapPointHandler m_Snapper = null;

        // Системные списки для отображения точек и других объемных значков
        private uint m_iMatchPtMarkLID = 0;
        /// <summary>
        /// OpenGL display list IDs for the match-point marker and the delete marker. 0 means no
        /// list exists.
        /// </summary>
        private uint m_iDelMatchPtMarkLID = 0;

        // Контекст редактирования
        public CEditContext m_EC = null;

        /// <summary>
        /// Starts with the camera 100 units up the Z axis, no rotation, pivot at the origin, FOV
        /// factor 20, scale 1 and pointer mode. There is no control, edit context or workpiece
        /// until the setters run.
        /// </summary>
        public CPerspViewHandler()
        {
            m_ptCameraPos = new C3DPoint(0, 0, 100);
            m_ptCameraRot = new C3DPoint(0, 0, 0);
            m_ptRotCenter = new C3DPoint(0, 0, 0);
            m_ptOrigCamVal = new C3DPoint(0, 0, 100);
            m_dFOV = 20.0;
            m_dScale = 1.0;
            m_ptBtnDown = new Point();
            m_DownBtn = MouseButtons.None;
            m_eWorkMode = EWorkMode.Pointer;

            m_HoverSeg = null;
            m_SuggestMatchPt = null;
            m_Snapper = null;
            m_EC = null;
            m_iMatchPtMarkLID = 0;
            m_iDelMatchPtMarkLID = 0;
        }
        
        /// <summary>
        /// Subscribes this handler to the control's GL lifetime, paint, resize, mouse and key
        /// events. Each call adds another full set of subscriptions.
        /// </summary>
        public void SetControl(OpenGL.OpenGLControl OGCtrl, CEditContext EC, CSnapPointHandler Snapper)
        {
            m_Ctrl = OGCtrl;

            m_Ctrl.OnOpenGLContextCreated += new EventHandler(this.OpenGLContextCreated);
            m_Ctrl.OnOpenGLContextReleased += new EventHandler(this.OpenGLContextReleased);
            m_Ctrl.OnInitializeOpenGL += new EventHandler(this.InitializeOpenGL);
            m_Ctrl.OnOpenGLDraw += new PaintEventHandler(this.OpenGLDraw);
            m_Ctrl.Resize += new EventHandler(this.Resize);
            m_Ctrl.MouseWheel += new MouseEventHandler(this.OnOGL_MouseWheel);
            m_Ctrl.MouseEnter += new EventHandler(this.OnOGL_MouseEnter);
            m_Ctrl.MouseLeave += new EventHandler(this.OnOGL_MouseLeave);
            m_Ctrl.MouseDown += new MouseEventHandler(this.OnOGL_MouseDown);
            m_Ctrl.MouseMove += new MouseEventHandler(this.OnOGL_MouseMove);
            m_Ctrl.MouseUp += new MouseEventHandler(this.OnOGL_MouseUp);
            m_Ctrl.KeyPress += new KeyPressEventHandler(this.OnOGLPan_KeyPress);

            m_Snapper = Snapper;
            m_EC = EC;
        }

        public void SetWorkpiece(CEasy3DWpc Wpc)
        {
            m_Wpc = Wpc;
        }

        /// <summary>
        /// Writes camera position, rotation, pivot, FOV factor and scale in that order.
        /// LoadSettings reads the same order, so the two must change together. Always returns OK.
        /// </summary>
        public GalnoNix.EWRRResult SaveSettings(System.IO.BinaryWriter W)
        {
            m_ptCameraPos.Save(W);
            m_ptCameraRot.Save(W);
            m_ptRotCenter.Save(W);
            W.Write(m_dFOV);
            W.Write(m_dScale);

            return GalnoNix.EWRRResult.OK;
        }

        /// <summary>
        /// Reads back exactly what SaveSettings wrote, in the same order, overwriting the current
        /// camera in place. Always returns OK.
        /// </summary>
        public GalnoNix.EWRRResult LoadSettings(System.IO.BinaryReader R)
        {
            m_ptCameraPos.Load(R);
            m_ptCameraRot.Load(R);
            m_ptRotCenter.Load(R);
            m_dFOV = R.ReadDouble();
            m_dScale = R.ReadDouble();

            return GalnoNix.EWRRResult.OK;
        }

        /// <summary>
        /// Only an actual change of mode drops the suggested match point, so setting the same mode
        /// again keeps the current hint.
        /// </summary>
        public void SetWorkMode(EWorkMode eMode)
        {
            if (m_eWorkMode != eMode)
            {
                m_eWorkMode = eMode;
                m_SuggestMatchPt = null;
            }
        }

        private C2DPoint ToRealWorldCoord(Point Pt)
        {
            C2DPoint ptRes = new C2DPoint(0, 0);
            return ptRes;
        }

        /// <summary>
        /// Fits the camera to the union of the top and bottom profile bounds. It uses the same FOV
        /// / 1000 × pixels formula as gluPerspective in InitializeOpenGL, applied to the width and
        /// height separately, and takes the larger distance needed. If both bounds are empty, it
        /// falls back to the constructor's camera. m_Ctrl and m_Wpc must already be set.
        /// </summary>
        public void ResetView()
        {
            m_dScale = 1.0;
            m_dFOV = 20;

            Rect R1 = m_Wpc.m_TopProfile.GetBoundRect();
            Rect R2 = m_Wpc.m_BotProfile.GetBoundRect();
            Rect R = Rect.Union(R1, R2);
            if (!R.IsEmpty)
            {
                m_ptCameraPos.Assign(R.Left + R.Width / 2, R.Top + R.Height / 2, 0);

                // Example: FOV 20 and width 800 give 16°, about 0.279 rad. For bounds 100 wide,
                // sin(0.1396) ≈ 0.139 and 0.6 × 100 / 0.139 ≈ 431. A height of 500 gives 10°, and
                // bounds 50 high need 30 / 0.0872 ≈ 344, so Z = 431. Using 0.6 instead of 0.5 of
                // the extent leaves a margin around the part.
                double dAngleX = m_dFOV / 1000.0 * m_Ctrl.Width * (Math.PI / 180.0);
                double dAngleY = m_dFOV / 1000.0 * m_Ctrl.Height * (Math.PI / 180.0);
                double dNeedZ1 = 0.6 * R.Width / Math.Sin(dAngleX / 2);
                double dNeedZ2 = 0.6 * R.Height / Math.Sin(dAngleY / 2);
                double dNeedZ = Math.Max(dNeedZ1, dNeedZ2);
                m_ptCameraPos.dZ = dNeedZ;

                // Default oblique view: tilted -66° about X and spun 40° about Z, around a pivot
                // at half the workpiece thickness below the top face.
                m_ptCameraRot.Assign(-66, 0, 40);

                m_ptRotCenter.Assign((R.Left + R.Right) / 2, (R.Top + R.Bottom) / 2, -m_Wpc.m_dThick / 2);
            }
            else
            {
                m_ptCameraPos.Assign(0, 0, 100);
                m_ptCameraRot.Assign(0, 0, 0);
                m_ptRotCenter.Assign(0, 0, 0);
            }
        }

        private void Resize(object sender, EventArgs e)
        {
        }

        #region Mouse interactions

        /// <summary>
        /// Wheel up moves the camera out by a factor of 1.1 and grows m_dScale by 1.08; wheel down
        /// divides both. Example: Z 100 → 110, scale 1 → 1.08. A zero delta changes nothing and
        /// skips the rebuild.
        /// </summary>
        private void OnOGL_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                m_ptCameraPos.dZ *= 1.1f;
                m_dScale *= 1.08;
            }
            if (e.Delta < 0)
            {
                m_ptCameraPos.dZ /= 1.1f;
                m_dScale /= 1.08;
            }

            if (e.Delta != 0)
                m_Ctrl.ReInitializeOpenGL();
        }

        private void OnOGL_MouseEnter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Drops hover and suggestion hints and repaints, so no marker stays drawn after the
        /// pointer leaves.
        /// </summary>
        private void OnOGL_MouseLeave(object sender, EventArgs e)
        {
            m_HoverSeg = null;
            m_SuggestMatchPt = null;
            m_Ctrl.Invalidate();
        }

        /// <summary>
        /// Pan speed is proportional to camera distance: 100 px to the right at Z = 400 moves X by
        /// -100 × 0.0003 × 400 = -12. Screen Y grows downward, so Y is added. A new object is
        /// assigned, so a reference taken earlier to the public m_ptCameraPos no longer follows the
        /// camera.
        /// </summary>
        private void HandlePanDrag(Point ptDragPos)
        {
            int iOffsetX = ptDragPos.X - m_ptBtnDown.X;
            int iOffsetY = ptDragPos.Y - m_ptBtnDown.Y;
            m_ptCameraPos = new C3DPoint(m_ptOrigCamVal);
            m_ptCameraPos.dX -= iOffsetX * 0.0003 * m_ptCameraPos.dZ;
            m_ptCameraPos.dY += iOffsetY * 0.0003 * m_ptCameraPos.dZ;
        }

        /// <summary>
        /// 0.5° per pixel: horizontal motion spins about Z and vertical motion tilts about X.
        /// Example: 40 px right from a 40° spin gives 60°. As with panning, m_ptCameraRot is
        /// replaced by a new object.
        /// </summary>
        private void HandleRotateDrag(Point ptDragPos)
        {
            int iOffsetX = ptDragPos.X - m_ptBtnDown.X;
            int iOffsetY = ptDragPos.Y - m_ptBtnDown.Y;
            m_ptCameraRot = new C3DPoint(m_ptOrigCamVal);
            m_ptCameraRot.dZ += iOffsetX * 0.5;
            m_ptCameraRot.dX += iOffsetY * 0.5;
        }

        /// <summary>
        /// A press while another button is already held is ignored entirely, so a drag cannot be
        /// switched mid-way.
        /// </summary>
        private void OnOGL_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_DownBtn == MouseButtons.None)
            {
                m_DownBtn = e.Button;
                m_ptBtnDown.X = e.X;
                m_ptBtnDown.Y = e.Y;

                if (e.Button == MouseButtons.Left)
                {
                    switch (m_eWorkMode)
                    {
                        case EWorkMode.AddMatchPt:
                        {
                            m_Ctrl.Invalidate();
                            break;
                        }
                        case EWorkMode.DeleteMatchPt:
                        {
                            m_SuggestMatchPt = null;
                            m_Ctrl.Invalidate();
                            break;
                        }
                    }
                }

                // Middle and right presses snapshot different camera values into the same field.
                // The matching drag handler in MouseMove and MouseUp relies on this.
                if (e.Button == MouseButtons.Middle)
                    m_ptOrigCamVal.Assign(m_ptCameraPos);

                if (e.Button == MouseButtons.Right)
                    m_ptOrigCamVal.Assign(m_ptCameraRot);

                // Capture keeps move and up events coming when the pointer leaves the control
                // mid-drag. It is taken for every button, including left.
                m_Ctrl.Capture = true;
            }
        }

        /// <summary>
        /// With no button down, the handler only updates hover hints for the point modes. Middle
        /// pans and right rotates, each followed by a projection rebuild. A left button held down
        /// does nothing here.
        /// </summary>
        private void OnOGL_MouseMove(object sender, MouseEventArgs e)
        {
            switch(m_DownBtn)
            {
                case MouseButtons.None: // Hover
                    {
                        switch (m_eWorkMode)
                        {
                            case EWorkMode.AddMatchPt: OnMouseMove_AddMatchPt(e.Location); break;
                            case EWorkMode.DeleteMatchPt: OnMouseMove_DeleteMatchPt(e.Location); break;
                        }
                        break;
                    }
                    
                case MouseButtons.Middle: // Pan
                    {
                            HandlePanDrag(e.Location);
                            m_Ctrl.ReInitializeOpenGL();
                        break;
                    }
                    
                case MouseButtons.Right: // Rotate
                    {
                            HandleRotateDrag(e.Location);
                            m_Ctrl.ReInitializeOpenGL();
                            break;
                    }
            }            
        }

        private void OnMouseMove_AddMatchPt(Point Pt)
        {
        }

        private void OnMouseMove_DeleteMatchPt(Point Pt)
        {
        }

        /// <summary>
        /// Only releasing the same button that started the drag ends it. Any other button's release
        /// is ignored and capture stays on.
        /// </summary>
        private void OnOGL_MouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button == m_DownBtn) && (m_DownBtn != MouseButtons.None))
            {
                // Если нажата правая кнопка - поворачиваем вокруг выбранной точки.
                // Если нажата средняя кнопка - перемещаемся в плоскости экрана
                switch (m_DownBtn)
                {
                    case MouseButtons.Right:
                        // The final position is applied once more, so the camera matches the
                        // release point even if the last move event was missed.
                        HandleRotateDrag(e.Location);
                        m_Ctrl.ReInitializeOpenGL();
                        break;

                    case MouseButtons.Middle:
                        HandlePanDrag(e.Location);
                        m_Ctrl.ReInitializeOpenGL();
                        break;
                }
                m_Ctrl.Capture = false;
                m_DownBtn = MouseButtons.None;
            }
        }

        #endregion

        #region Keypress handling

        /// <summary>
        /// Character 27 (Escape) abandons whatever edit operation is in progress.
        /// </summary>
        private void OnOGLPan_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case (char)27:
                    CancelOpenOp();
                    break;
            }
        }

        /// <summary>
        /// Clears burn-hint flags, the selection and the add-hint state. It resets link editing to
        /// no point selected, recomputes match-point flags, invalidates the workpiece and blanks
        /// the status caption. m_Wpc and m_EC must both be set.
        /// </summary>
        public void CancelOpenOp()
        {
            m_Wpc.ClearBurnHintFlags();
            m_EC.Selector.Clear();
            m_EC.eAddHintState = EAddHintState.None;

            m_EC.eLinkEditState = ELinkEditState.NoPtSelected;
            m_Wpc.ClearLinkEdit();
            m_Wpc.UpdateMatchPtFlags();

            m_Wpc.Invalidate();
            m_EC.siStatus.Caption = "";
        }

        #endregion

        #region OpenGL Control events

        /// <summary>
        /// Must run with the GL context current, which is why it is called from the context-created
        /// event. IDs returned here are freed by ReleaseOpenGLLists.
        /// </summary>
        private void GenerateOpenGLLists()
        {
            //////////////////////
            // Маркер реперной точки
            m_iMatchPtMarkLID = OpenGL.OGL.glGenLists(1);
            OpenGL.OGL.glNewList(m_iMatchPtMarkLID, OpenGL.OGLConstants.GL_COMPILE);
            OpenGL.OGL.glPushMatrix();
            OpenGL.OGL.glRotatef(-90, 1, 0, 0);
            OpenGL.OGLH.glhCone(0, -6f, 0, 2, 6, 8);
            OpenGL.OGL.glPopMatrix();
            OpenGL.OGL.glEndList();

            // The delete marker is a flat X-shaped outline in the Z = 0 plane spanning -3..3. Its
            // red, mostly opaque colour is compiled into the list, so calling the list changes the
            // current colour. Polygon smoothing is turned off for it and re-enabled at the end of
            // the list.
            m_iDelMatchPtMarkLID = OpenGL.OGL.glGenLists(1);
            OpenGL.OGL.glNewList(m_iDelMatchPtMarkLID, OpenGL.OGLConstants.GL_COMPILE);
            OpenGL.OGL.glDisable(OpenGL.OGLConstants.GL_POLYGON_SMOOTH);
            OpenGL.OGL.glBegin(OpenGL.OGLConstants.GL_POLYGON);
            OpenGL.OGL.glColor4f(1, 0.2f, 0.2f, 0.9f);
            OpenGL.OGL.glVertex3f(1, 0, 0);
            OpenGL.OGL.glVertex3f(3, 2, 0);
            OpenGL.OGL.glVertex3f(3, 3, 0);
            OpenGL.OGL.glVertex3f(2, 3, 0);
            OpenGL.OGL.glVertex3f(0, 1, 0);
            OpenGL.OGL.glVertex3f(-2, 3, 0);
            OpenGL.OGL.glVertex3f(-3, 3, 0);
            OpenGL.OGL.glVertex3f(-3, 2, 0);
            OpenGL.OGL.glVertex3f(-1, 0, 0);
            OpenGL.OGL.glVertex3f(-3, -2, 0);
            OpenGL.OGL.glVertex3f(-3, -3, 0);
            OpenGL.OGL.glVertex3f(-2, -3, 0);
            OpenGL.OGL.glVertex3f(0, -1, 0);
            OpenGL.OGL.glVertex3f(2, -3, 0);
            OpenGL.OGL.glVertex3f(3, -3, 0);
            OpenGL.OGL.glVertex3f(3, -2, 0);
            OpenGL.OGL.glEnd();
            OpenGL.OGL.glEnable(OpenGL.OGLConstants.GL_POLYGON_SMOOTH);
            OpenGL.OGL.glEndList();
        }

        /// <summary>
        /// Resetting each ID to 0 makes a second call do nothing.
        /// </summary>
        private void ReleaseOpenGLLists()
        {
            if (m_iMatchPtMarkLID != 0)
            {
                OpenGL.OGL.glDeleteLists(m_iMatchPtMarkLID, 1);
                m_iMatchPtMarkLID = 0;
            }

            if (m_iDelMatchPtMarkLID != 0)
            {
                OpenGL.OGL.glDeleteLists(m_iDelMatchPtMarkLID, 1);
                m_iDelMatchPtMarkLID = 0;
            }
        }
        
        //	The OpenGL context has been created, place to load resources.
        private void OpenGLContextCreated(object sender, EventArgs e)
        {
            GenerateOpenGLLists();
        }

        //	The OpenGL context has been released, destroy resources.
        private void OpenGLContextReleased(object sender, EventArgs e)
        {
            ReleaseOpenGLLists();
        }

        private void InitializeOpenGL(object sender, EventArgs e)
        {
            // Depth test, colour tracking of ambient and diffuse material, two lights and blending
            // are enabled here. OpenGLDraw sets none of them itself.
            OpenGL.OGL.glEnable(OpenGL.OGLConstants.GL_DEPTH_TEST);       // Enable the smart depth calculation
            OpenGL.OGL.glClearDepth(100);

            OpenGL.OGL.glEnable(OpenGL.OGLConstants.GL_COLOR_MATERIAL);

            OpenGL.OGL.glColorMaterial(OpenGL.OGLConstants.GL_FRONT_AND_BACK, OpenGL.OGLConstants.GL_AMBIENT_AND_DIFFUSE);

            float[] emission = { 0, 0, 0, 1.0f };
            OpenGL.OGL.glMaterialfv(OpenGL.OGLConstants.GL_FRONT_AND_BACK, OpenGL.OGLConstants.GL_SPECULAR, new float[] { .2f, .2f, .2f, 1.0f });
            OpenGL.OGL.glMaterialfv(OpenGL.OGLConstants.GL_FRONT_AND_BACK, OpenGL.OGLConstants.GL_EMISSION, emission);
            OpenGL.OGL.glMaterialf(OpenGL.OGLConstants.GL_FRONT_AND_BACK, OpenGL.OGLConstants.GL_SHININESS, 10);   // размер блика

            OpenGL.OGL.glEnable(OpenGL.OGLConstants.GL_LIGHTING);                 // Enable lighting
            OpenGL.OGL.glEnable(OpenGL.OGLConstants.GL_LIGHT0);                   // Enable light #0
            OpenGL.OGL.glEnable(OpenGL.OGLConstants.GL_LIGHT1);                   // Enable light #1
            OpenGL.OGL.glEnable(OpenGL.OGLConstants.GL_NORMALIZE);                // Automatically normalize normals

            //	Set the color to clear the background with.
            Color backColor = m_Ctrl.BackColor;
            OpenGL.OGL.glClearColor(backColor.R / 255.0f,
              m_Ctrl.BackColor.G / 255.0f,
              m_Ctrl.BackColor.B / 255.0f, 0);

            //	Enable transparency.
            OpenGL.OGL.glEnable(OpenGL.OGLConstants.GL_BLEND);
            OpenGL.OGL.glBlendFunc(OpenGL.OGLConstants.GL_SRC_ALPHA, OpenGL.OGLConstants.GL_ONE_MINUS_SRC_ALPHA);
            
            OpenGL.OGL.glViewport(0, 0, m_Ctrl.Width, m_Ctrl.Height);				// Reset The Current Viewport

            //	Set the projection matrix.
            OpenGL.OGL.glMatrixMode(OpenGL.OGLConstants.GL_PROJECTION);
            OpenGL.OGL.glLoadIdentity();

            // An empty workpiece bound is replaced by a 10×10 square, so the clip range below
            // still has a size.
            Rect R = m_Wpc.GetBoundRect();
            if (R.IsEmpty) R = new Rect(0, 0, 10, 10);

            // Example: camera Z 431 and bounds 100×50 give near = max(0.1, 431 - 500 - 10) = 0.1
            // and far = 431 + 500 + 10 = 941. The 0.1 floor keeps the near plane positive when the
            // camera is close.
            double dNear = Math.Max(0.1, m_ptCameraPos.fZ - 5 * Math.Max(R.Width, R.Height) - 10),
                   dFar  = m_ptCameraPos.fZ + 5 * Math.Max(R.Width, R.Height) + 10;
            // Same FOV / 1000 × height formula that ResetView uses. The aspect ratio is
            // width/height, so a control of height 0 would divide by zero here.
            OpenGL.OGL.gluPerspective(m_dFOV / 1000.0 * m_Ctrl.Height, (float)m_Ctrl.Width / (float)m_Ctrl.Height, dNear, dFar);

            // Camera placement lives on the projection matrix. Vertices are shifted by minus the
            // pivot, spun about Z, tilted about X, shifted back, then offset by minus the camera
            // position. Calls are listed in reverse of that order.
            OpenGL.OGL.glTranslatef(-m_ptCameraPos.fX, -m_ptCameraPos.fY, -m_ptCameraPos.fZ);

            OpenGL.OGL.glTranslatef(m_ptRotCenter.fX, m_ptRotCenter.fY, m_ptRotCenter.fZ);
            OpenGL.OGL.glRotatef(m_ptCameraRot.fX, 1, 0, 0);            
            OpenGL.OGL.glRotatef(m_ptCameraRot.fZ, 0, 0, 1);
            OpenGL.OGL.glTranslatef(-m_ptRotCenter.fX, -m_ptRotCenter.fY, -m_ptRotCenter.fZ);

            OpenGL.OGL.glLightModelfv(OpenGL.OGLConstants.GL_LIGHT_MODEL_AMBIENT, new float[] { 0.3f, 0.3f, 0.3f, 1.0f });
            OpenGL.OGL.glLightModelfv(OpenGL.OGLConstants.GL_LIGHT_MODEL_LOCAL_VIEWER, new float[] { 1.0f });
            OpenGL.OGL.glLightModelfv(OpenGL.OGLConstants.GL_LIGHT_MODEL_TWO_SIDE, new float[] { 0.0f });

            // Light 0 has w = 1, so it is positional at (400, 0, 800). Light 1 has w = 0, so it is
            // directional.
            OpenGL.OGL.glLightfv(OpenGL.OGLConstants.GL_LIGHT0, OpenGL.OGLConstants.GL_DIFFUSE, new float[] { 0.3f, 0.3f, 0.3f, 1.0f });
            OpenGL.OGL.glLightfv(OpenGL.OGLConstants.GL_LIGHT0, OpenGL.OGLConstants.GL_POSITION, new float[] { 400, 0, 800, 1.0f });

            OpenGL.OGL.glLightfv(OpenGL.OGLConstants.GL_LIGHT1, OpenGL.OGLConstants.GL_DIFFUSE, new float[] { 0.3f, 0.3f, 0.3f, 1.0f });
            OpenGL.OGL.glLightfv(OpenGL.OGLConstants.GL_LIGHT1, OpenGL.OGLConstants.GL_POSITION, new float[] { -100, 100, 100, 0 });
        }

        /// <summary>
        /// Match-point markers are sized at twice m_dScale for both profiles.
        /// </summary>
        private void DrawMatchingPoints()
        {
            // Top profile
            m_Wpc.m_TopProfile.DrawMatchPoints(m_EC, m_iMatchPtMarkLID, 2.0 * m_dScale);

            // Bot profile
            OpenGL.OGL.glPushMatrix();
            // Scale then translate maps a bottom-profile z to -(z + thickness). So its z = 0 lands
            // on the bottom face at -thickness, and markers that point up on the top face point
            // down here.
            OpenGL.OGL.glScalef(1, 1, -1);
            OpenGL.OGL.glTranslatef(0, 0, (float)m_Wpc.m_dThick);
            m_Wpc.m_BotProfile.DrawMatchPoints(m_EC, m_iMatchPtMarkLID, 2.0 * m_dScale);
            OpenGL.OGL.glPopMatrix();
        }

        /// <summary>
        /// Draws three layers. First come thick red links at each profile's suggested match point,
        /// but only in DeleteLink mode or in the start, end and run hint modes before any hint step
        /// has begun. Next come the selection candidates. Last comes every top-profile link with
        /// its forward and backward burn hints.
        /// </summary>
        private void DrawLinks()
        {
            CCustom2DContour Cont;

            if ((m_EC.eMode == EWorkMode.DeleteLink)
                || (((m_EC.eMode == EWorkMode.AddStartHint) || 
                    (m_EC.eMode == EWorkMode.AddEndHint) || 
                    (m_EC.eMode == EWorkMode.AddRunHint)) && 
                    (m_EC.eAddHintState == EAddHintState.None)))
            {
                OpenGL.OGL.glLineWidth(5);
                OpenGL.OGL.glColor4f(1, 0.1f, 0.1f, 1.0f);

                if (m_Wpc.m_TopProfile.m_SuggestMatchPt != null)
                {
                    Cont = m_Wpc.m_TopProfile.GetContourByID(m_Wpc.m_TopProfile.m_SuggestMatchPt.m_iContourInd);
                    if ((Cont != null) && Cont.IsLinked())
                        foreach (CMPtLink L in Cont.m_MPtLinks)
                        {
                            if (L.m_TopPt.m_iPtInd == m_Wpc.m_TopProfile.m_SuggestMatchPt.m_iPtInd)
                                L.Draw(m_Wpc.m_dThick, 2.0 * m_dScale);
                        }
                }

                if (m_Wpc.m_BotProfile.m_SuggestMatchPt != null)
                {
                    Cont = m_Wpc.m_BotProfile.GetContourByID(m_Wpc.m_BotProfile.m_SuggestMatchPt.m_iContourInd);
                    if ((Cont != null) && Cont.IsLinked())
                        foreach (CMPtLink L in Cont.m_MPtLinks)
                        {
                            if (L.m_BotPt.m_iPtInd == m_Wpc.m_BotProfile.m_SuggestMatchPt.m_iPtInd)
                                L.Draw(m_Wpc.m_dThick, 2.0 * m_dScale);
                        }
                }
            }

            OpenGL.OGL.glLineWidth(5);
            // The current selection index is drawn solid red. Other candidates are drawn faded,
            // unless they share the selected object's link. SelectedObj is dereferenced whenever
            // the list holds an entry other than m_iSelInd.
            for (int i = 0; i < m_EC.Selector.m_SelList.Count; i++)
            {
                CSelectRec Rec = m_EC.Selector.m_SelList[i];
                if (i == m_EC.Selector.m_iSelInd)
                {
                    OpenGL.OGL.glColor4f(1, 0.1f, 0.1f, 1.0f);
                    Rec.m_Link.Draw(m_Wpc.m_dThick, 1.1 * m_dScale);
                }
                else
                {
                    if (Rec.m_Link != m_EC.Selector.SelectedObj.m_Link)
                    {
                        OpenGL.OGL.glColor4f(1, 0.4f, 0.4f, 0.4f);
                        Rec.m_Link.Draw(m_Wpc.m_dThick, 1.1 * m_dScale);
                    }
                }
            }

            // Contour IDs -1 through m_Holes.Count - 1 are walked, and each result is used without
            // a null check. Links are reached only through top-profile contours.
            for (int i = -1; i < m_Wpc.m_TopProfile.m_Holes.Count; i++)
            {
                Cont = m_Wpc.m_TopProfile.GetContourByID(i);
                if (Cont.IsLinked())
                    foreach (CMPtLink L in Cont.m_MPtLinks)
                    {
                        OpenGL.OGL.glLineWidth(3);
                        OpenGL.OGL.glColor3f(0.3f, 0.1f, 1);
                        L.Draw(m_Wpc.m_dThick, m_dScale);

                        if (L.m_BHFwd != null)
                            L.m_BHFwd.DrawPersp(m_dScale);
                        if (L.m_BHBack != null)
                            L.m_BHBack.DrawPersp(m_dScale);
                    }
            }

            OpenGL.OGL.glDisable(OpenGL.OGLConstants.GL_LINE_SMOOTH);
        }

        /// <summary>
        /// Moves to the segment start at height dZ and turns by the segment's angle minus 90°, so a
        /// shape laid along local +Y follows the segment. Example: a segment along +X has angle 0,
        /// and the -90° turn takes +Y onto +X.
        /// </summary>
        private void DrawSegment(C2DSegment Seg, double dZ, double dScale)
        {
            OpenGL.OGL.glPushMatrix();
            OpenGL.OGL.glTranslatef(Seg.StartPt.fX, Seg.StartPt.fY, (float)dZ);
            C2DPoint P = Seg.EndPt - Seg.StartPt;
            OpenGL.OGL.glRotatef((float)((180.0 / Math.PI) * P.Angle - 90), 0, 0, 1);
            OpenGL.OGLH.glhCylinder(0, 0, 0, (float)dScale, (float)Seg.Length, 8);
            OpenGL.OGL.glPopMatrix();
        }

        /// <summary>
        /// Draws contour segments forward from the link's approximation index, wrapping past the
        /// last one, until their summed length reaches dMinLen. Top segments go at z = 0 and bottom
        /// ones at -thickness. Example: dMinLen 10 and lengths 4, 4, 4 draw three segments and stop
        /// at 12. A dMinLen ≤ 0 draws nothing.
        /// </summary>
        private void DrawFollowingSegs(CMPtLink L, double dMinLen)
        {
            CCustom2DContour Cont    = m_Wpc.m_TopProfile.GetContourByID(L.m_TopPt.m_iContourInd);
            CCustom2DContour ContBot = m_Wpc.m_BotProfile.GetContourByID(L.m_BotPt.m_iContourInd);

            // ------------------------
            // Верхний ->
            int iSecInd = L.m_iTopApproxInd;
            double dLen = 0;
            while (dLen < dMinLen)
            {
                C2DSegment Seg = Cont.m_Approx[iSecInd];
                DrawSegment(Seg, 0, 0.5 * m_dScale);
                iSecInd++;
                if (iSecInd >= Cont.m_Approx.Count) iSecInd = 0;
                dLen += Seg.Length;
            }

            iSecInd = L.m_iBotApproxInd;
            dLen = 0;
            while (dLen < dMinLen)
            {
                C2DSegment Seg = ContBot.m_Approx[iSecInd];
                DrawSegment(Seg, -m_Wpc.m_dThick, 0.5 * m_dScale);
                iSecInd++;
                if (iSecInd >= ContBot.m_Approx.Count) iSecInd = 0;
                dLen += Seg.Length;
            }
        }

        /// <summary>
        /// Mirror of DrawFollowingSegs. It starts one segment before the link's index, wraps from 0
        /// to the last segment and walks backward.
        /// </summary>
        private void DrawPreviousSegs(CMPtLink L, double dMinLen)
        {
            CCustom2DContour Cont    = m_Wpc.m_TopProfile.GetContourByID(L.m_TopPt.m_iContourInd);
            CCustom2DContour ContBot = m_Wpc.m_BotProfile.GetContourByID(L.m_BotPt.m_iContourInd);

            // ------------------------
            // Верхний ->
            int iSecInd = L.m_iTopApproxInd - 1;
            if (iSecInd < 0) iSecInd = Cont.m_Approx.Count - 1;
            double dLen = 0;
            while (dLen < dMinLen)
            {
                C2DSegment Seg = Cont.m_Approx[iSecInd];
                DrawSegment(Seg, 0, 0.5 * m_dScale);
                iSecInd--;
                if (iSecInd < 0) iSecInd = Cont.m_Approx.Count - 1;
                dLen += Seg.Length;
            }

            iSecInd = L.m_iBotApproxInd - 1;
            if (iSecInd < 0) iSecInd = ContBot.m_Approx.Count - 1;
            dLen = 0;
            while (dLen < dMinLen)
            {
                C2DSegment Seg = ContBot.m_Approx[iSecInd];
                DrawSegment(Seg, -m_Wpc.m_dThick, 0.5 * m_dScale);
                iSecInd--;
                if (iSecInd < 0) iSecInd = ContBot.m_Approx.Count - 1;
                dLen += Seg.Length;
            }
        }

        /// <summary>
        /// Draws one burn section in firebrick. Top and bottom contour segments run from the start
        /// link's index up to, but not including, the end link's index. Both links are drawn thick.
        /// Every burn hint that belongs to the section is drawn as selected.
        /// </summary>
        public void DrawSection(CBurnSection BSec, double dScale)
        {
            CCustom2DContour TopCont = m_Wpc.m_TopProfile.GetContourByID(BSec.m_StartLink.m_TopPt.m_iContourInd);
            CCustom2DContour BotCont = m_Wpc.m_BotProfile.GetContourByID(BSec.m_StartLink.m_BotPt.m_iContourInd);

            OpenGL.OGL.glColor4ub(Color.Firebrick.R, Color.Firebrick.G, Color.Firebrick.B, 255);
            int iSecInd = BSec.m_StartLink.m_iTopApproxInd;
            // do-while with wrap. Example: 6 segments, start 4, end 1 draws 4, 5, 0. If start
            // equals end, the whole contour is drawn.
            do
            {
                C2DSegment Seg = TopCont.m_Approx[iSecInd];
                DrawSegment(Seg, 0D, m_dScale);
                iSecInd++;
                if (iSecInd >= TopCont.m_Approx.Count) iSecInd = 0;
            }
            while (iSecInd != BSec.m_EndLink.m_iTopApproxInd);

            iSecInd = BSec.m_StartLink.m_iBotApproxInd;
            do
            {
                C2DSegment Seg = BotCont.m_Approx[iSecInd];
                DrawSegment(Seg, -m_Wpc.m_dThick, m_dScale);
                iSecInd++;
                if (iSecInd >= BotCont.m_Approx.Count) iSecInd = 0;
            }
            while (iSecInd != BSec.m_EndLink.m_iBotApproxInd);

            BSec.m_StartLink.Draw(m_Wpc.m_dThick, 2.0 * m_dScale);
            BSec.m_EndLink.Draw(m_Wpc.m_dThick, 2.0 * m_dScale);

            if (BSec.m_StartLink.m_BHFwd != null)
            {
                 // Selected is set only for this one draw and the saved flags are put back, so
                 // highlighting never leaves the hint's stored state changed.
                 EEditFlags F = BSec.m_StartLink.m_BHFwd.m_eFlags;
                 BSec.m_StartLink.m_BHFwd.m_eFlags |= EEditFlags.Selected;
                 BSec.m_StartLink.m_BHFwd.DrawPersp(dScale);
                 BSec.m_StartLink.m_BHFwd.m_eFlags = F;
            }

            if (BSec.m_EndLink.m_BHBack != null)
            {
                EEditFlags F = BSec.m_EndLink.m_BHBack.m_eFlags;
                BSec.m_EndLink.m_BHBack.m_eFlags |= EEditFlags.Selected;
                BSec.m_EndLink.m_BHBack.DrawPersp(dScale);
                BSec.m_EndLink.m_BHBack.m_eFlags = F;
            }

            // Both links must be in the top contour's list. IndexOf gives -1 otherwise, and the
            // list is then indexed with it. The walk stops before the end link, and hints that
            // terminate a section are skipped.
            int iInd = TopCont.m_MPtLinks.IndexOf(BSec.m_StartLink);
            int iEndInd = TopCont.m_MPtLinks.IndexOf(BSec.m_EndLink);
            do
            {
                CMPtLink L = TopCont.m_MPtLinks[iInd];
                if ((L.m_BHFwd != null) && (!L.m_BHFwd.IsSectionTerminator()))
                {
                    EEditFlags F = L.m_BHFwd.m_eFlags;
                    L.m_BHFwd.m_eFlags |= EEditFlags.Selected;
                    L.m_BHFwd.DrawPersp(dScale);
                    L.m_BHFwd.m_eFlags = F;
                }

                iInd++;
                if (iInd >= TopCont.m_MPtLinks.Count) iInd = 0;
            }
            while (iInd != iEndInd);

        }

        /// <summary>
        /// In the four hint-adding modes, once a candidate is preselected, it highlights one
        /// workpiece thickness of contour after the link for Direct orientation, or before it for
        /// Opposite orientation.
        /// </summary>
        private void DrawSelections()
        {
            switch (m_EC.eMode)
            {
                case EWorkMode.AddBurnOffHint:
                case EWorkMode.AddStartHint:
                case EWorkMode.AddEndHint:
                case EWorkMode.AddRunHint:
                    {
                        if ((m_EC.eAddHintState == EAddHintState.Preselected) && (m_EC.Selector.SelectedObj != null))
                        {
                            OpenGL.OGL.glColor4f(1, 0.1f, 0.1f, 1.0f);
                            if (m_EC.Selector.SelectedObj.m_eDir == ESectionOri.Direct)
                                DrawFollowingSegs(m_EC.Selector.SelectedObj.m_Link, m_Wpc.m_dThick);

                            if (m_EC.Selector.SelectedObj.m_eDir == ESectionOri.Opposite)
                                DrawPreviousSegs(m_EC.Selector.SelectedObj.m_Link, m_Wpc.m_dThick);
                        }
                        break;
                    }
            }
        }

        //	Respond to OpenGL drawing.
        private void OpenGLDraw(object sender, PaintEventArgs e)
        {
            // The modelview is reset every frame because the camera sits on the projection matrix.
            // Drawing order is: axes, top surfaces at z = 0, bottom surfaces shifted down by
            // thickness, wrap, selected section, selections, hovered segment, match points, links,
            // then the suggested marker.
            OpenGL.OGL.glClear(OpenGL.OGLConstants.GL_COLOR_BUFFER_BIT |
              OpenGL.OGLConstants.GL_DEPTH_BUFFER_BIT);

            OpenGL.OGL.glMatrixMode(OpenGL.OGLConstants.GL_MODELVIEW);
            OpenGL.OGL.glLoadIdentity();

            DrawCoordinateGrid();

            m_Wpc.m_TopSurface.DrawSurfaces();
            OpenGL.OGL.glPushMatrix();
            OpenGL.OGL.glTranslatef(0, 0, -(float)m_Wpc.m_dThick);
            m_Wpc.m_BotSurface.DrawSurfaces();
            OpenGL.OGL.glPopMatrix();

            // Wrap display mode 1 draws the solid wrap and 2 the wired one; any other value draws
            // no wrap.
            OpenGL.OGL.glColor4ub(m_EC.clWrap.R, m_EC.clWrap.G, m_EC.clWrap.B, 255);
            switch (m_EC.iWrapDispMode)
            {
                case 1: m_Wpc.DrawWrap(); break;
                case 2: m_Wpc.DrawWiredWrap(); break;
            }

            if (m_EC.SelBurnSec != null) DrawSection(m_EC.SelBurnSec, m_dScale);

            DrawSelections();

            // Arc segments receive the workpiece's m_dMaxDelta before their wire model is emitted
            // as a purple line strip.
            if (m_HoverSeg != null)
            {
                if (m_HoverSeg is C2DCircArcSegment)
                    (m_HoverSeg as C2DCircArcSegment).SetAllowedDelta(m_Wpc.m_dMaxDelta);

                // Точки контура для вывода
                OpenGL.OGL.glLineWidth(3);
                OpenGL.OGL.glColor3f(0.4f, 0.1f, 0.8f);
                OpenGL.OGL.glBegin(OpenGL.OGLConstants.GL_LINE_STRIP);
                m_HoverSeg.DrawWireModel(true, true);
                OpenGL.OGL.glEnd();
            }

            // Draw matching points
            if (m_EC.bShowMatchPts) DrawMatchingPoints();

            // Вывод связок
            if (m_EC.bShowLinks) DrawLinks();

            // Suggested point
            if (m_SuggestMatchPt != null)
                switch (m_eWorkMode)
                {
                    // The suggested marker is drawn 20 units above z = 0. The add marker uses the
                    // cone list at 1.5 × m_dScale in X and Y only. The delete-point and
                    // delete-link markers both use the X list at 3 × m_dScale, relying on the
                    // colour compiled into that list.
                    case EWorkMode.AddMatchPt:
                        {
                            OpenGL.OGL.glColor4f(0.9f, 0.25f, 0.1f, 0.8f);

                            OpenGL.OGL.glPushMatrix();
                            OpenGL.OGL.glTranslatef(m_SuggestMatchPt.m_ptPos.fX, m_SuggestMatchPt.m_ptPos.fY, 20);
                            OpenGL.OGL.glScaled(1.5 * m_dScale, 1.5 * m_dScale, 1);
                            OpenGL.OGL.glCallList(m_iMatchPtMarkLID);
                            OpenGL.OGL.glPopMatrix();

                            break;
                        }

                    case EWorkMode.DeleteMatchPt:
                        {
                            OpenGL.OGL.glPushMatrix();
                            OpenGL.OGL.glTranslatef(m_SuggestMatchPt.m_ptPos.fX, m_SuggestMatchPt.m_ptPos.fY, 20);
                            OpenGL.OGL.glScaled(3 * m_dScale, 3 * m_dScale, 1);
                            OpenGL.OGL.glCallList(m_iDelMatchPtMarkLID);
                            OpenGL.OGL.glPopMatrix();

                            break;
                        }

                    case EWorkMode.DeleteLink:
                    {
                        OpenGL.OGL.glPushMatrix();
                        OpenGL.OGL.glTranslatef(m_SuggestMatchPt.m_ptPos.fX, m_SuggestMatchPt.m_ptPos.fY, 20);
                        OpenGL.OGL.glScaled(3 * m_dScale, 3 * m_dScale, 1);
                        OpenGL.OGL.glCallList(m_iDelMatchPtMarkLID);
                        OpenGL.OGL.glPopMatrix();

                        break;
                    }
                }

            // glFinish blocks until all queued GL commands complete, so the frame is fully
            // rendered before the handler returns.
            OpenGL.OGL.glFlush();
            OpenGL.OGL.glFinish();
        }

        /// <summary>
        /// Draws red X, green Y and blue Z axis lines from the origin, each 100 × m_dScale long, so
        /// the axes change length with the wheel zoom.
        /// </summary>
        private void DrawCoordinateGrid()
        {
            OpenGL.OGL.glLineWidth(1);
            OpenGL.OGL.glColor3f(1, 0, 0);
            OpenGL.OGL.glBegin(OpenGL.OGLConstants.GL_LINES);
            OpenGL.OGL.glVertex3f(0F, 0F, 0F);
            OpenGL.OGL.glVertex3f((float)(100.0 * m_dScale), 0F, 0F);
            OpenGL.OGL.glEnd();

            OpenGL.OGL.glColor3f(0, 1, 0);
            OpenGL.OGL.glBegin(OpenGL.OGLConstants.GL_LINES);
            OpenGL.OGL.glVertex3f(0F, 0F, 0F);
            OpenGL.OGL.glVertex3f(0, (float)(100.0 * m_dScale), 0F);
            OpenGL.OGL.glEnd();

            OpenGL.OGL.glColor3f(0, 0, 1);
            OpenGL.OGL.glBegin(OpenGL.OGLConstants.GL_LINES);
            OpenGL.OGL.glVertex3f(0F, 0F, 0F);
            OpenGL.OGL.glVertex3f(0, 0, (float)(100.0 * m_dScale));
            OpenGL.OGL.glEnd();
        }
        #endregion
    }
}
