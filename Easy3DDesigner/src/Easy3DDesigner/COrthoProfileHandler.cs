/*
 * Turns mouse, wheel and key events on an OpenGL control into view changes and edits of one 2D
 * profile, and draws that profile together with its opposite profile in an orthographic view.
 * SetControl hooks up the handlers and SetProfile supplies the profile; both must run before
 * events arrive, because the handlers use m_P, m_EC and m_Snapper without null checks. The current
 * work mode decides what a press, a move and a release do: move or rotate the profile, add or
 * delete match points and links, or add, edit and delete burn hints through a multi-click state
 * held in m_EC.eAddHintState. m_ptViewCenter and m_dScale define a single pixel-to-world mapping,
 * used by ToRealWorldCoord for input and by the projection built in the initialize handler.
 * Committed edits call back into m_P.m_Parent to rebuild derived data such as G-code and then
 * repaint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using OpenGL;
using Geometry;

namespace Easy3DDesigner
{
	/// <summary>
	/// Holds one profile's view state (center, scale) and the transient interaction state between a
	/// mouse press and its release. Hover suggestions live on the profile itself (m_SuggestMatchPt,
	/// m_HoverSeg, m_LinkPt) rather than here.
	/// </summary>
	public class COrthoProfileHandler
	{
		/// <summary>
		/// Profile being edited. It is set only through SetProfile, and every event handler uses
		/// it.
		/// </summary>
		CCustom2DProfile						m_P;
		public OpenGLControl    				m_Ctrl;

		/// <summary>
		/// World coordinate shown at the center of the control.
		/// </summary>
		public C2DPoint							m_ptViewCenter = new C2DPoint();
		/// <summary>
		/// World units per pixel. Because of this, "10.0 * m_dScale" throughout the file is a
		/// 10-pixel pick radius, and glScaled(m_dScale) makes display-list units draw as pixels.
		/// </summary>
		public double							m_dScale = 1.0;
		Point									m_ptBtnDown = new Point();					// Koordinaty okna v momente stisku tlacitka mysi
		Point									m_ptWinDragEnd = new Point();
		/// <summary>
		/// Snapshot of m_ptViewCenter taken on a middle-button press. HandlePanDrag offsets from
		/// it, so panning does not accumulate rounding from move to move.
		/// </summary>
		C2DPoint								m_ptOrigViewCenter = new C2DPoint();
		/// <summary>
		/// The one button currently being tracked. While it is not None, further presses are
		/// ignored, and only a release of this same button ends the drag.
		/// </summary>
		MouseButtons							m_DownBtn = MouseButtons.None;
		/// <summary>
		/// Set by MouseEnter and MouseLeave. It gates the move, rotate and hint-drag overlays, so
		/// they vanish when the cursor leaves the control.
		/// </summary>
		bool									m_bMouseOver = false;
		/// <summary>
		/// World point chosen while hovering with no button held. It is the base of a move and the
		/// pivot of a rotation.
		/// </summary>
		public C2DPoint							m_ptRefOrigin = new C2DPoint();
		/// <summary>
		/// World point under the cursor during a left drag. The move delta is m_ptDragEnd -
		/// m_ptRefOrigin, and the rotation angle comes from the same vector.
		/// </summary>
		public C2DPoint							m_ptDragEnd = new C2DPoint();
		/// <summary>
		/// Rotation in radians. OnMouseMove_RotateProfile keeps it strictly between -2π and 2π.
		/// </summary>
		double									m_dRotAngle = 0.0;
		EWorkMode								m_eWorkMode = EWorkMode.Pointer;
		/// <summary>
		/// Display-list IDs are 0 until the lists are created for the current context, and 0 again
		/// after release. ReleaseOpenGLLists relies on 0 to mean "nothing to delete".
		/// </summary>
		uint									m_iMatchPtMarkLID = 0;						// OpenGL list ID
		uint									m_iDelMatchPtMarkLID = 0;					// OpenGL list ID
		uint									m_iMoveMarkLID = 0;							// OpenGL list ID
		CSnapPointHandler						m_Snapper = null;
		public CEditContext						m_EC = null;

		public			COrthoProfileHandler()
		{
		}

		/// <summary>
		/// Subscribes every handler below to the control, so this must be called exactly once per
		/// control; a second call would subscribe the handlers twice. It also stores the shared
		/// edit context and snapper that the handlers use.
		/// </summary>
		public void SetControl(OpenGLControl OGCtrl, CEditContext EC, CSnapPointHandler Snapper)
		{
			m_Ctrl = OGCtrl;
			m_Ctrl.OnOpenGLContextCreated += new EventHandler(OnOGLPan_OpenGLContextCreated);
			m_Ctrl.OnOpenGLContextReleased += new EventHandler(OnOGLPan_OpenGLContextReleased);
			m_Ctrl.OnInitializeOpenGL += new EventHandler(OnOGLPan_InitializeOpenGL);
			m_Ctrl.OnOpenGLDraw += new PaintEventHandler(OnOGLPan_OpenGLDraw);
			m_Ctrl.Resize += new EventHandler(OnOGLPan_Resize);
			m_Ctrl.MouseWheel += new MouseEventHandler(OnOGLPan_MouseWheel);
			m_Ctrl.MouseEnter += new EventHandler(OnOGLPan_MouseEnter);
			m_Ctrl.MouseLeave += new EventHandler(OnOGLPan_MouseLeave);
			m_Ctrl.MouseDown += new MouseEventHandler(OnOGLPan_MouseDown);
			m_Ctrl.MouseMove += new MouseEventHandler(OnOGLPan_MouseMove);
			m_Ctrl.MouseUp += new MouseEventHandler(OnOGLPan_MouseUp);
			m_Ctrl.KeyPress += new KeyPressEventHandler(OnOGLPan_KeyPress);
			m_Snapper = Snapper;
			m_EC = EC;
		}

		public void	SetProfile(CCustom2DProfile P)
		{
			m_P = P;
		}

		/// <summary>
		/// Writes the view center first and then the scale as a double. LoadSettings reads them
		/// back in that same order, so the two methods must change together. Both always report OK.
		/// </summary>
		public GalnoNix.EWRRResult		SaveSettings(BinaryWriter W)
		{
			m_ptViewCenter.Save(W);
			W.Write(m_dScale);
			return GalnoNix.EWRRResult.OK;
		}

		public GalnoNix.EWRRResult		LoadSettings(BinaryReader R)
		{
			m_ptViewCenter.Load(R);
			m_dScale = R.ReadDouble();
			return GalnoNix.EWRRResult.OK;
		}

		/// <summary>
		/// Does nothing when the mode is unchanged. Otherwise it drops the hover suggestion, hover
		/// segment and pending link point, so that no state from the old mode is drawn or committed
		/// in the new one, then refreshes the match-point flags and repaints.
		/// </summary>
		public void SetWorkMode(EWorkMode eMode)
		{
			if (m_eWorkMode != eMode)
			{
				m_eWorkMode = eMode;
				m_P.m_SuggestMatchPt = null;
				m_P.m_HoverSeg = null;
				m_P.m_LinkPt = null;
				m_P.UpdateMatchPtFlags(m_EC);
				m_Ctrl.Invalidate();
			}
		}

		/// <summary>
		/// Maps a window pixel to world coordinates, mirroring the glOrtho bounds in
		/// OnOGLPan_InitializeOpenGL. Window Y grows downward, so it is subtracted. Example: a
		/// control of 800x600, scale 0.5 and center (10,20). Pixel (400,300) maps to (10,20). Pixel
		/// (600,100) gives X = 10 + 0.25*(1200-800) = 110 and Y = 20 - 0.25*(200-600) = 120.
		/// </summary>
		C2DPoint ToRealWorldCoord(Point Pt)
		{
			C2DPoint	RWPt = new C2DPoint(m_ptViewCenter.dX + 0.5 * m_dScale * (2 * Pt.X - m_Ctrl.Width),
				m_ptViewCenter.dY - 0.5 * m_dScale * (2 * Pt.Y - m_Ctrl.Height));

			return RWPt;
		}

		/// <summary>
		/// Centers the view on the profile's bounding rectangle. It picks the larger of the two
		/// per-axis scales so that both axes fit, then adds 10% margin. Example: a 200x100
		/// rectangle in a 400x400 control gives max(0.5, 0.25) = 0.5, and then 0.55. The projection
		/// is not rebuilt here, so the caller must reinitialize OpenGL before the new view appears.
		/// </summary>
		public void ZoomToFit()
		{
			System.Windows.Rect BRect = m_P.GetBoundRect();
			if (!BRect.IsEmpty)
			{
				m_ptViewCenter.Assign(BRect.Left + BRect.Width / 2, BRect.Top + BRect.Height / 2);
				double dScaleX = BRect.Width / m_Ctrl.Width;
				double dScaleY = BRect.Height / m_Ctrl.Height;
				m_dScale = Math.Max(dScaleX, dScaleY);
				m_dScale *= 1.1;
			}
			else
			{
				m_ptViewCenter.Assign(0.0, 0.0);
				m_dScale = 1.0;
			}
		}

		/// <summary>
		/// ORs the given flags onto the hint of every entry in the selector's current list.
		/// ClearPreselectedHintFlags below removes them again.
		/// </summary>
		void SetPreselectedHintFlags(EEditFlags eFlags)
		{
			foreach (CSelectRec SelRec in m_EC.Selector.m_SelList)
			{
				SelRec.Hint.m_eFlags |= eFlags;
			}
		}

		void ClearPreselectedHintFlags(EEditFlags eFlags)
		{
			foreach (CSelectRec SelRec in m_EC.Selector.m_SelList)
			{
				SelRec.Hint.m_eFlags &= ~eFlags;
			}
		}

		void OnOGLPan_Resize(Object sender, EventArgs e)
		{
		}

		/// <summary>
		/// A larger m_dScale means more world units per pixel, so a positive wheel delta zooms out
		/// by 10% and a negative one zooms in. The projection is built only when OpenGL is
		/// initialized, so it has to be reinitialized before the new scale shows.
		/// </summary>
		void OnOGLPan_MouseWheel(Object sender, MouseEventArgs e)
		{
			if (e.Delta > 0)
				m_dScale *= 1.1f;
			if (e.Delta < 0)
				m_dScale /= 1.1f;
			if (e.Delta != 0)
				m_Ctrl.ReInitializeOpenGL();
		}

		void OnOGLPan_MouseEnter(object sender, EventArgs e)
		{
			m_bMouseOver = true;
			m_P.m_Parent.Invalidate();
		}

		/// <summary>
		/// Leaving the control drops every hover highlight, including those on the burn hints at
		/// the suggested point. It also abandons a link edit that already has both ends chosen,
		/// because that edit was driven by the hover suggestion.
		/// </summary>
		void OnOGLPan_MouseLeave(object sender, EventArgs e)
		{
			m_bMouseOver = false;
			if (m_P.m_SuggestMatchPt != null)
			{
				m_P.m_SuggestMatchPt.m_eFlags &= ~EEditFlags.Hovered;
				m_P.m_Parent.ClearBurnHintFlags(m_P.m_SuggestMatchPt, EEditFlags.Hovered);
			}
			m_P.m_HoverSeg = null;
			m_P.m_SuggestMatchPt = null;
			if (m_EC.eMode == EWorkMode.AddLink && m_EC.eLinkEditState == ELinkEditState.BothSelected)
			{
				m_P.m_Parent.ClearLinkEdit();
				m_P.m_Parent.UpdateAddLinkInternals();
			}
			m_P.m_Parent.Invalidate();
		}

		/// <summary>
		/// The offset is measured from the press position, not from the previous move. It is
		/// converted to world units and applied against the snapshot of the center, so the content
		/// follows the cursor. Example: dragging 20 px right at scale 0.5 moves the center 10 units
		/// left. The Y sign is flipped because window Y points down.
		/// </summary>
		void HandlePanDrag(Point ptDragPos)
		{
			int		iOffsetX = ptDragPos.X - m_ptBtnDown.X;
			int		iOffsetY = ptDragPos.Y - m_ptBtnDown.Y;
			m_ptViewCenter.dX = m_ptOrigViewCenter.dX - iOffsetX * m_dScale;
			m_ptViewCenter.dY = m_ptOrigViewCenter.dY + iOffsetY * m_dScale;
		}

		/// <summary>
		/// Only the first button pressed is tracked, and its press position is recorded for
		/// panning. Mouse capture is set at the end, so moves and the release still arrive when the
		/// cursor leaves the control during a drag.
		/// </summary>
		void OnOGLPan_MouseDown(object sender, MouseEventArgs e)
		{
			if (m_DownBtn == MouseButtons.None)
			{
				m_DownBtn = e.Button;
				m_ptBtnDown.X = e.X;
				m_ptBtnDown.Y = e.Y;
				m_ptWinDragEnd.X = e.X;
				m_ptWinDragEnd.Y = e.Y;
				if (e.Button == MouseButtons.Left)
				{
					CMatchPoint MPt;
					switch (m_eWorkMode)
					{
						case EWorkMode.Move:
							// A move or rotation starts with the drag end on the reference point,
							// giving a zero delta and a zero angle until the cursor moves.
							m_dRotAngle = 0.0;
							m_ptDragEnd = m_ptRefOrigin;
							m_P.m_Parent.Invalidate();
							break;

						case EWorkMode.Rotate:
							m_dRotAngle = 0.0;
							m_ptDragEnd = m_ptRefOrigin;
							m_P.m_Parent.Invalidate();
							break;

						case EWorkMode.AddMatchPt:
							// Commits the snapped suggestion computed in OnMouseMove_AddMatchPt,
							// then rebuilds the approximation, G-code and unwrap data that depend
							// on the match points.
							m_P.AddMatchPoint(m_P.m_SuggestMatchPt, out MPt);
							m_P.m_Parent.Approximate();
							m_P.m_Parent.GenGCode();
							m_P.m_Parent.GenUnwrap();
							m_P.m_Parent.Invalidate();
							break;

						case EWorkMode.DeleteMatchPt:
							if (m_P.m_SuggestMatchPt != null)
							{
								// Links that use the point are removed before the point itself.
								// The suggestion is then cleared because it refers to the deleted
								// point.
								m_P.m_Parent.RemoveLinksForMatchPt(m_P.m_SuggestMatchPt);
								m_P.DeleteMatchPoint(m_P.m_SuggestMatchPt);
								m_P.m_SuggestMatchPt = null;
								m_P.m_Parent.Approximate();
								m_P.m_Parent.GenGCode();
								m_P.m_Parent.GenUnwrap();
								m_P.m_Parent.Invalidate();
							}
							break;

						case EWorkMode.AddLink:
							if (m_P.m_SuggestMatchPt != null)
							{
								switch (m_EC.eLinkEditState)
								{
									// The first end of a link only needs a point flagged
									// Selectable. Choosing it updates the link-edit internals but
									// leaves the derived data untouched. A click in the
									// BothSelected state matches no case and does nothing.
									case ELinkEditState.NoPtSelected:
										if ((m_P.m_SuggestMatchPt.m_eFlags & EEditFlags.Selectable) != EEditFlags.None)
										{
											m_P.m_LinkPt = m_P.m_SuggestMatchPt;
											m_P.m_Parent.UpdateAddLinkInternals();
											m_P.m_Parent.Invalidate();
										}
										break;
									// The second end completes the link, so the approximation,
									// G-code and unwrap data are rebuilt as well.
									case ELinkEditState.TopPtSelected:
									case ELinkEditState.BottomPtSelected:
										if ((m_P.m_SuggestMatchPt.m_eFlags & EEditFlags.Selectable) != EEditFlags.None)
										{
											m_P.m_LinkPt = m_P.m_SuggestMatchPt;
											m_P.m_Parent.UpdateAddLinkInternals();
											m_P.m_Parent.Approximate();
											m_P.m_Parent.GenGCode();
											m_P.m_Parent.GenUnwrap();
											m_P.m_Parent.Invalidate();
										}
										break;
								}
							}
							break;

						case EWorkMode.DeleteLink:
							if (m_P.m_SuggestMatchPt != null)
							{
								// Deletes every link attached to the hovered point.
								// OnMouseMove_DeleteLink only offers points flagged Selectable.
								m_P.m_Parent.RemoveLinksForMatchPt(m_P.m_SuggestMatchPt);
								m_P.m_Parent.UpdateMatchPtFlags();
								m_P.m_Parent.Approximate();
								m_P.m_Parent.GenGCode();
								m_P.m_Parent.GenUnwrap();
								m_P.m_Parent.Invalidate();
							}
							break;

						case EWorkMode.AddBurnOffHint:
						case EWorkMode.AddStartHint:
						case EWorkMode.AddEndHint:
						case EWorkMode.AddRunHint:
							OnMouseDown_AddBurnHint(e.Location);
							break;

						case EWorkMode.EditHint:
						case EWorkMode.DeleteHint:
							OnMouseDown_EditBurnHint(e.Location);
							break;
					}
				}
				if (e.Button == MouseButtons.Middle)
				{
					// Pan snapshot; HandlePanDrag works from this copy.
					m_ptOrigViewCenter.Assign(m_ptViewCenter);
				}
				if (e.Button == MouseButtons.Right)
				{
					// While a hint selection list is pending, a right click cycles through its
					// candidates instead of committing anything.
					switch (m_eWorkMode)
					{
						case EWorkMode.AddBurnOffHint:
						case EWorkMode.AddStartHint:
						case EWorkMode.AddEndHint:
						case EWorkMode.AddRunHint:
							if (m_EC.eAddHintState == EAddHintState.Preselected)
							{
								m_EC.Selector.SelectNext();
								m_P.m_Parent.Invalidate();
							}
							break;

						case EWorkMode.EditHint:
						case EWorkMode.DeleteHint:
							if (m_EC.eAddHintState == EAddHintState.Preselected)
							{
								// The Selected flag is moved from the old candidate to the new
								// one, so exactly one hint in the list is drawn as selected. The
								// status text then follows the new selection.
								m_EC.Selector.SelectedObj.Hint.m_eFlags &= ~EEditFlags.Selected;
								m_EC.Selector.SelectNext();
								m_EC.Selector.SelectedObj.Hint.m_eFlags |= EEditFlags.Selected;
								m_P.m_Parent.Invalidate();
								if (m_EC.Selector.GetSelectedHint() != null)
									m_EC.siStatus.Caption = m_EC.Selector.GetSelectedHint().GetStatusText();
							}
							break;
					}
				}
				m_Ctrl.Capture = true;
			}
		}

		/// <summary>
		/// This is a two-click flow. The first click on a hovered match point builds a list of
		/// candidate places for the hint, and it enters Preselected only when the list is
		/// non-empty. The second click adds a hint of the current mode's kind at the selected
		/// candidate, then clears the selection and rebuilds the burn order and G-code.
		/// </summary>
		void OnMouseDown_AddBurnHint(Point Pt)
		{
			switch (m_EC.eAddHintState)
			{
				case EAddHintState.None:
					if (m_P.m_SuggestMatchPt != null)
					{
						m_EC.Selector.Clear();
						switch (m_eWorkMode)
						{
							case EWorkMode.AddBurnOffHint:
								m_P.m_Parent.GenTerminationHintSelectionList(m_P.m_SuggestMatchPt, m_EC.Selector, true);
								break;

							case EWorkMode.AddStartHint:
								// The start-hint and burn-off-hint lists are both built with true;
								// the end-hint list is built with false.
								m_P.m_Parent.GenTerminationHintSelectionList(m_P.m_SuggestMatchPt, m_EC.Selector, true);
								break;

							case EWorkMode.AddEndHint:
								m_P.m_Parent.GenTerminationHintSelectionList(m_P.m_SuggestMatchPt, m_EC.Selector, false);
								break;

							case EWorkMode.AddRunHint:
								m_P.m_Parent.GenRunHintSelectionList(m_P.m_SuggestMatchPt, m_EC.Selector);
								break;
						}
						if (m_EC.Selector.m_SelList.Count > 0)
						{
							m_EC.eAddHintState = EAddHintState.Preselected;
							m_P.m_Parent.Invalidate();
						}
					}
					break;

				case EAddHintState.Preselected:
					switch (m_eWorkMode)
					{
						case EWorkMode.AddBurnOffHint:
							m_P.m_Parent.AddBurnOffHint(m_EC.Selector.SelectedObj, m_EC);
							break;
						case EWorkMode.AddStartHint:
							m_P.m_Parent.AddStartHint(m_EC.Selector.SelectedObj, m_EC);
							break;
						case EWorkMode.AddEndHint:
							m_P.m_Parent.AddEndHint(m_EC.Selector.SelectedObj, m_EC);
							break;
						case EWorkMode.AddRunHint:
							m_P.m_Parent.AddRunHint(m_EC.Selector.SelectedObj, m_EC);
							break;
					}
					m_EC.eAddHintState = EAddHintState.None;
					m_EC.Selector.Clear();
					m_P.m_Parent.UpdateMatchPtFlags();
					m_P.m_Parent.m_BurnOrder.Invalidate();
					m_P.m_Parent.GenGCode();
					m_P.m_Parent.Invalidate();
					break;
			}
		}

		/// <summary>
		/// Editing walks through these states: None, then Preselected (the existing hints at the
		/// clicked point are listed), then MoveHintPoint (a hint is chosen), then MovingHintPoint
		/// during a left drag of one of its edit points. Delete mode leaves Preselected by removing
		/// the chosen hint instead.
		/// </summary>
		void OnMouseDown_EditBurnHint(Point Pt)
		{
			switch (m_EC.eAddHintState)
			{
				case EAddHintState.None:
					if (m_P.m_SuggestMatchPt != null)
					{
						m_EC.Selector.Clear();
						m_P.m_Parent.GenExistingHintSelectionList(m_P.m_SuggestMatchPt, m_EC.Selector);
						if (m_EC.Selector.m_SelList.Count > 0)
						{
							// Every listed hint is marked Selectable, and only the current
							// candidate is marked Selected, so the drawing tells candidates apart
							// from the pick.
							SetPreselectedHintFlags(EEditFlags.Selectable);
							m_EC.Selector.SelectedObj.Hint.m_eFlags |= EEditFlags.Selected;
							m_EC.eAddHintState = EAddHintState.Preselected;
							m_P.m_Parent.Invalidate();
							if (m_EC.Selector.GetSelectedHint() != null)
								m_EC.siStatus.Caption = m_EC.Selector.GetSelectedHint().GetStatusText();
						}
					}
					break;

				case EAddHintState.Preselected:
					switch (m_eWorkMode)
					{
						case EWorkMode.EditHint:
							// Without a hint behind the selection there is nothing to move, so the
							// flow returns to None and the status line is cleared.
							m_EC.SelBurnHint = m_EC.Selector.GetSelectedHint();
							if (m_EC.SelBurnHint != null)
								m_EC.eAddHintState = EAddHintState.MoveHintPoint;
							else
							{
								m_EC.eAddHintState = EAddHintState.None;
								m_EC.siStatus.Caption = string.Empty;
							}
							// The preselection flags are cleared from all candidates. The chosen
							// hint keeps Selected for the rest of the edit.
							ClearPreselectedHintFlags(EEditFlags.Selectable | EEditFlags.Selected | EEditFlags.Hovered);
							m_EC.Selector.SelectedObj.Hint.m_eFlags |= EEditFlags.Selected;
							break;

						case EWorkMode.DeleteHint:
							ClearPreselectedHintFlags(EEditFlags.Selectable | EEditFlags.Selected | EEditFlags.Hovered);
							m_P.m_Parent.DeleteBurnHint(m_EC.Selector.SelectedObj);
							m_EC.eAddHintState = EAddHintState.None;
							m_P.m_Parent.m_BurnOrder.Invalidate();
							m_P.m_Parent.GenGCode();
							m_EC.siStatus.Caption = string.Empty;
							break;
					}
					m_EC.Selector.Clear();
					m_P.m_Parent.UpdateMatchPtFlags();
					m_P.m_Parent.Invalidate();
					break;

				case EAddHintState.Selected:
					break;

				case EAddHintState.MoveHintPoint:
					// A drag starts only when the cursor is near one of the hint's edit points;
					// OnMouseMove_EditBurnHintPreselectPoint sets m_iSelItem to -1 otherwise.
					if (m_eWorkMode == EWorkMode.EditHint && m_EC.SelBurnHint.m_iSelItem != -1)
					{
						m_ptDragEnd = m_ptRefOrigin;
						m_EC.eAddHintState = EAddHintState.MovingHintPoint;
						m_Ctrl.Invalidate();
					}
					break;
			}
		}

		/// <summary>
		/// With no button held, a move updates the hover suggestions for the current mode. With the
		/// left button held, it drives move, rotate or hint-point drags. With the middle button
		/// held, it pans.
		/// </summary>
		void OnOGLPan_MouseMove(Object sender, MouseEventArgs e)
		{
			if (m_DownBtn != MouseButtons.None)
			{
				m_ptWinDragEnd.X = e.X;
				m_ptWinDragEnd.Y = e.Y;
			}

			switch (m_DownBtn)
			{
				case MouseButtons.None:
					switch (m_eWorkMode)
					{
						// These modes have no hover behavior in this view.
						case EWorkMode.BurnOrder:
						case EWorkMode.BurnDir:
						case EWorkMode.EditProfile:
							break;
						case EWorkMode.Move:
							OnMouseMove_MoveProfile(e.Location);
							break;
						case EWorkMode.Rotate:
							OnMouseMove_RotateProfile(e.Location);
							break;
						case EWorkMode.AddMatchPt:
							OnMouseMove_AddMatchPt(e.Location);
							break;
						case EWorkMode.DeleteMatchPt:
							OnMouseMove_DeleteMatchPt(e.Location);
							break;
						case EWorkMode.AddLink:
							OnMouseMove_AddLink(e.Location);
							break;
						case EWorkMode.DeleteLink:
							OnMouseMove_DeleteLink(e.Location);
							break;
						case EWorkMode.AddBurnOffHint:
						case EWorkMode.AddStartHint:
						case EWorkMode.AddEndHint:
						case EWorkMode.AddRunHint:
							OnMouseMove_AddBurnHint(e.Location);
							break;
						case EWorkMode.EditHint:
							if (m_EC.eAddHintState == EAddHintState.None)
								OnMouseMove_EditBurnHintPreselection(e.Location);
							if (m_EC.eAddHintState == EAddHintState.MoveHintPoint)
								OnMouseMove_EditBurnHintPreselectPoint(e.Location);
							break;
						case EWorkMode.DeleteHint:
							OnMouseMove_DeleteBurnHint(e.Location);
							break;
					}
					break;

				case MouseButtons.Left:
					switch (m_eWorkMode)
					{
						case EWorkMode.Move:
							OnMouseMove_MoveProfile(e.Location);
							break;

						case EWorkMode.Rotate:
							OnMouseMove_RotateProfile(e.Location);
							break;

						case EWorkMode.EditHint:
							if (m_EC.eAddHintState == EAddHintState.MovingHintPoint)
								OnMouseMove_EditBurnHintPtDrag(e.Location);
							break;
					}
					break;

				case MouseButtons.Middle:
					HandlePanDrag(e.Location);
					m_Ctrl.ReInitializeOpenGL();
					break;
			}
		}

		/// <summary>
		/// Snaps the cursor to the nearer of the nearest match points on this profile and on the
		/// opposite profile, if that point is within 10 pixels; otherwise it uses the raw cursor
		/// position. With no button held the result becomes the reference point, and with the left
		/// button held it becomes the drag end. The Hovered flag is moved from the old suggestion
		/// to the new one.
		/// </summary>
		void OnMouseMove_MoveProfile(Point Pt)
		{
			double dMPDist, dOppMPDist;
			C2DPoint RWPt = ToRealWorldCoord(Pt);
			CMatchPoint NearestPt = m_P.GetNearestMatchPt(RWPt, out dMPDist);
			CMatchPoint OppNearestPt = m_P.GetOppositeProfile().GetNearestMatchPt(RWPt, out dOppMPDist);
			if (m_P.m_SuggestMatchPt != null)
				m_P.m_SuggestMatchPt.m_eFlags &= ~EEditFlags.Hovered;
			m_P.m_SuggestMatchPt = null;
			C2DPoint NewPos;
			if (dMPDist <= dOppMPDist)
			{
				if (dMPDist <= 10.0 * m_dScale)
				{
					NewPos = NearestPt.m_ptPos;
					m_P.m_SuggestMatchPt = NearestPt;
				}
				else
					NewPos = RWPt;
			}
			else
			{
				if (dOppMPDist <= 10.0 * m_dScale)
				{
					NewPos = OppNearestPt.m_ptPos;
					m_P.m_SuggestMatchPt = OppNearestPt;
				}
				else
					NewPos = RWPt;
			}
			if (m_DownBtn == MouseButtons.Left)
				m_ptDragEnd = NewPos;
			else
				m_ptRefOrigin = NewPos;
			if (m_P.m_SuggestMatchPt != null)
				m_P.m_SuggestMatchPt.m_eFlags |= EEditFlags.Hovered;
			m_Ctrl.Invalidate();
		}

		/// <summary>
		/// Reuses the move snapping to place the drag end, then derives the angle of the vector
		/// from pivot to drag end. The exact angle is used when the end snapped to a match point,
		/// and the snapper's angle snapping is used otherwise. A zero-length vector gives 0. The
		/// loops fold the result into (-2π, 2π); for example, 7.0 becomes 7.0 - 6.283 = 0.717.
		/// </summary>
		void OnMouseMove_RotateProfile(Point Pt)
		{
			OnMouseMove_MoveProfile(Pt);
			C2DPoint Vec = m_ptDragEnd - m_ptRefOrigin;
			m_dRotAngle = 0.0;
			if (!Geometry.Geometry.IsZero(Vec.Norm))
			{
				if (m_P.m_SuggestMatchPt != null)
					m_dRotAngle = Vec.Angle;
				else
					m_dRotAngle = m_Snapper.SnapAngle(Vec, m_dScale);
			}
			while (m_dRotAngle <= -CConst.c2PI)
				m_dRotAngle += CConst.c2PI;
			while (m_dRotAngle >= CConst.c2PI)
				m_dRotAngle -= CConst.c2PI;
		}

		/// <summary>
		/// Finds the nearest segment within 10 pixels and asks the snapper for a point on it,
		/// passing the previous suggestion in. The profile id, contour index and segment index
		/// returned by GetNearestSeg are stored on the suggestion so that the click handler can add
		/// it where it lies.
		/// </summary>
		void OnMouseMove_AddMatchPt(Point Pt)
		{
			double  dMPDist;
			int iCI, iSI;
			C2DPoint RWPt = ToRealWorldCoord(Pt);
			C2DSegment	Seg = m_P.GetNearestSeg(RWPt, out iCI, out iSI, out dMPDist);
			if (dMPDist <= 10.0 * m_dScale)
				m_P.m_HoverSeg = Seg;
			else
				m_P.m_HoverSeg = null;
			if (m_P.m_HoverSeg != null)
			{
				m_P.m_SuggestMatchPt = m_Snapper.Snap(RWPt, m_P.m_HoverSeg, m_dScale, m_P.m_SuggestMatchPt);
				if (m_P.m_SuggestMatchPt != null)
				{
					m_P.m_SuggestMatchPt.m_iProfID = m_P.m_iID;
					m_P.m_SuggestMatchPt.m_iContourInd = iCI;
					m_P.m_SuggestMatchPt.m_iSegInd = iSI;
				}
			}
			else
				m_P.m_SuggestMatchPt = null;
			m_Ctrl.Invalidate();
		}

		void OnMouseMove_DeleteMatchPt(Point Pt)
		{
			double dMPDist;
			C2DPoint RWPt = ToRealWorldCoord(Pt);
			CMatchPoint NearestPt = m_P.GetNearestMatchPt(RWPt, out dMPDist);
			if (dMPDist <= 10.0 * m_dScale)
				m_P.m_SuggestMatchPt = NearestPt;
			else
				m_P.m_SuggestMatchPt = null;
			m_Ctrl.Invalidate();
		}

		/// <summary>
		/// The repaint is wider (the parent) only when the suggestion changes, because the Hovered
		/// flags and any finished link edit change with it. Otherwise only this control repaints.
		/// </summary>
		void OnMouseMove_AddLink(Point Pt)
		{
			double dMPDist;
			C2DPoint RWPt = ToRealWorldCoord(Pt);
			CMatchPoint NearestPt = m_P.GetNearestMatchPt(RWPt, out dMPDist);
			CMatchPoint SuggestPt;
			if (dMPDist <= 10.0 * m_dScale)
				SuggestPt = NearestPt;
			else
				SuggestPt = null;
			if (m_P.m_SuggestMatchPt != SuggestPt)
			{
				if (m_P.m_SuggestMatchPt != null)
					m_P.m_SuggestMatchPt.m_eFlags &= ~EEditFlags.Hovered;
				m_P.m_SuggestMatchPt = SuggestPt;
				if (m_P.m_SuggestMatchPt != null)
					m_P.m_SuggestMatchPt.m_eFlags |= EEditFlags.Hovered;
				if (m_EC.eLinkEditState == ELinkEditState.BothSelected)
				{
					m_P.m_Parent.ClearLinkEdit();
					m_P.m_Parent.UpdateAddLinkInternals();
				}
				m_P.m_Parent.Invalidate();
			}
			else
				m_Ctrl.Invalidate();
		}

		void OnMouseMove_DeleteLink(Point Pt)
		{
			double dMPDist;
			C2DPoint RWPt = ToRealWorldCoord(Pt);
			CMatchPoint NearestPt = m_P.GetNearestMatchPt(RWPt, out dMPDist);
			CMatchPoint SuggestPt;
			if (dMPDist <= 10.0 * m_dScale)
				SuggestPt = NearestPt;
			else
				SuggestPt = null;
			// Points not flagged Selectable are never offered for link deletion.
			if (SuggestPt != null && (SuggestPt.m_eFlags & EEditFlags.Selectable) == EEditFlags.None)
				SuggestPt = null;
			if (m_P.m_SuggestMatchPt != SuggestPt)
			{
				if (m_P.m_SuggestMatchPt != null)
					m_P.m_SuggestMatchPt.m_eFlags &= ~EEditFlags.Hovered;
				m_P.m_SuggestMatchPt = SuggestPt;
				if (m_P.m_SuggestMatchPt != null)
					m_P.m_SuggestMatchPt.m_eFlags |= EEditFlags.Hovered;
				m_P.m_Parent.Invalidate();
			}
			else
				m_Ctrl.Invalidate();
		}

		void OnMouseMove_AddBurnHint(Point Pt)
		{
			double dMPDist;
			C2DPoint RWPt = ToRealWorldCoord(Pt);
			CMatchPoint NearestPt = m_P.GetNearestMatchPt(RWPt, out dMPDist);
			CMatchPoint SuggestPt;
			if (dMPDist <= 10.0 * m_dScale)
				SuggestPt = NearestPt;
			else
				SuggestPt = null;
			// While a candidate list is pending, the hover is frozen, so moving the mouse cannot
			// change the point the list was built for.
			if (m_EC.eAddHintState == EAddHintState.None)
			{
				if (m_P.m_SuggestMatchPt != SuggestPt)
				{
					if (m_P.m_SuggestMatchPt != null)
						m_P.m_SuggestMatchPt.m_eFlags &= ~EEditFlags.Hovered;
					m_P.m_SuggestMatchPt = SuggestPt;
					if (m_P.m_SuggestMatchPt != null)
						m_P.m_SuggestMatchPt.m_eFlags |= EEditFlags.Hovered;
					m_P.m_Parent.Invalidate();
				}
				else
					m_Ctrl.Invalidate();
			}
		}

		void OnMouseMove_EditBurnHintPreselection(Point Pt)
		{
			double dMPDist;
			C2DPoint RWPt = ToRealWorldCoord(Pt);
			CMatchPoint NearestPt = m_P.GetNearestMatchPt(RWPt, out dMPDist);
			CMatchPoint SuggestPt;
			if (dMPDist <= 10.0 * m_dScale)
				SuggestPt = NearestPt;
			else
				SuggestPt = null;
			// Besides the match point itself, the burn hints attached to it gain or lose Hovered
			// too, so the hints that a click would list are highlighted.
			if (m_P.m_SuggestMatchPt != SuggestPt)
			{
				if (m_P.m_SuggestMatchPt != null)
				{
					m_P.m_SuggestMatchPt.m_eFlags &= ~EEditFlags.Hovered;
					m_P.m_Parent.ClearBurnHintFlags(m_P.m_SuggestMatchPt, EEditFlags.Hovered);
				}
				m_P.m_SuggestMatchPt = SuggestPt;
				if (m_P.m_SuggestMatchPt != null)
				{
					m_P.m_SuggestMatchPt.m_eFlags |= EEditFlags.Hovered;
					m_P.m_Parent.SetBurnHintFlags(m_P.m_SuggestMatchPt, EEditFlags.Hovered);
				}
				m_P.m_Parent.Invalidate();
			}
			else
				m_Ctrl.Invalidate();
		}

		/// <summary>
		/// Highlights the edit point of the selected hint that is nearest the cursor, or none (-1)
		/// if it is farther than 10 pixels. The reference point is set to that edit point, or to
		/// the cursor, which is where the drag marker starts.
		/// </summary>
		void OnMouseMove_EditBurnHintPreselectPoint(Point Pt)
		{
			double dMPDist;
			C2DPoint RWPt = ToRealWorldCoord(Pt);
			int	iNearestPt = m_EC.SelBurnHint.GetNearestEditPt(RWPt, m_P.m_iID, out dMPDist);
			if (dMPDist > 10.0 * m_dScale)
				iNearestPt = -1;
			if (iNearestPt != m_EC.SelBurnHint.m_iSelItem)
			{
				m_EC.SelBurnHint.m_iSelItem = iNearestPt;
				m_P.m_Parent.Invalidate();
			}
			if (m_EC.SelBurnHint.m_iSelItem != -1)
				m_ptRefOrigin = m_EC.SelBurnHint.GetEditPtCoord(m_EC.SelBurnHint.m_iSelItem);
			else
				m_ptRefOrigin = RWPt;
			m_Ctrl.Invalidate();
		}

		/// <summary>
		/// Moves the edit point straight to the unsnapped cursor position on every move. The burn
		/// order and G-code are rebuilt only on release.
		/// </summary>
		void OnMouseMove_EditBurnHintPtDrag(Point Pt)
		{
			m_ptDragEnd = ToRealWorldCoord(Pt);
			m_EC.SelBurnHint.MoveEditPtTo(m_EC.SelBurnHint.m_iSelItem, m_ptDragEnd);
			m_Ctrl.Invalidate();
			m_EC.siStatus.Caption = m_EC.SelBurnHint.GetStatusText();
		}

		void OnMouseMove_DeleteBurnHint(Point Pt)
		{
			double dMPDist;
			C2DPoint RWPt = ToRealWorldCoord(Pt);
			CMatchPoint NearestPt = m_P.GetNearestMatchPt(RWPt, out dMPDist);
			CMatchPoint SuggestPt;
			if (dMPDist <= 10.0 * m_dScale)
				SuggestPt = NearestPt;
			else
				SuggestPt = null;
			if (m_EC.eAddHintState == EAddHintState.None)
			{
				if (m_P.m_SuggestMatchPt != SuggestPt)
				{
					if (m_P.m_SuggestMatchPt != null)
					{
						m_P.m_SuggestMatchPt.m_eFlags &= ~EEditFlags.Hovered;
						m_P.m_Parent.ClearBurnHintFlags(m_P.m_SuggestMatchPt, EEditFlags.Hovered);
					}
					m_P.m_SuggestMatchPt = SuggestPt;
					if (m_P.m_SuggestMatchPt != null)
					{
						m_P.m_SuggestMatchPt.m_eFlags |= EEditFlags.Hovered;
						m_P.m_Parent.SetBurnHintFlags(m_P.m_SuggestMatchPt, EEditFlags.Hovered);
					}
					m_P.m_Parent.Invalidate();
				}
				else
					m_Ctrl.Invalidate();
			}
		}

		/// <summary>
		/// Only the release of the tracked button ends a drag. Move and rotate first rerun the move
		/// handler with the release position while m_DownBtn is still Left, so m_ptDragEnd is final
		/// before the profile is transformed. m_DownBtn is reset last for that reason.
		/// </summary>
		void OnOGLPan_MouseUp(Object sender, MouseEventArgs e)
		{
			if (e.Button == m_DownBtn && m_DownBtn != MouseButtons.None)
			{
				if (m_DownBtn == MouseButtons.Left)
				{
					switch (m_EC.eMode)
					{
						case EWorkMode.Move:
							OnMouseMove_MoveProfile(e.Location);
							// After the geometry changes, the chain below rebuilds the parent's
							// approximations, tessellation, G-code and unwrap data, in this order,
							// before repainting.
							m_P.Move(m_ptDragEnd - m_ptRefOrigin);
							m_P.m_Parent.SimpleApproximate();
							m_P.m_Parent.Tesselate(m_EC);
							m_P.m_Parent.Approximate();
							m_P.m_Parent.GenGCode();
							m_P.m_Parent.GenUnwrap();
							m_P.m_Parent.Invalidate();
							break;

						case EWorkMode.Rotate:
							OnMouseMove_RotateProfile(e.Location);
							m_P.Rotate(m_ptRefOrigin, m_dRotAngle);
							m_P.m_Parent.SimpleApproximate();
							m_P.m_Parent.Tesselate(m_EC);
							m_P.m_Parent.Approximate();
							m_P.m_Parent.GenGCode();
							m_P.m_Parent.GenUnwrap();
							m_P.m_Parent.Invalidate();
							break;

						case EWorkMode.EditHint:
							if (m_EC.eAddHintState == EAddHintState.MoveHintPoint)
								OnMouseMove_EditBurnHintPreselectPoint(e.Location);
							// Ending a point drag returns to MoveHintPoint, so another edit point
							// of the same hint can be dragged without reselecting it.
							if (m_EC.eAddHintState == EAddHintState.MovingHintPoint)
							{
								m_EC.eAddHintState = EAddHintState.MoveHintPoint;
								m_EC.SelBurnHint.Invalidate();
								m_P.m_Parent.m_BurnOrder.Invalidate();
								m_P.m_Parent.GenGCode();
								m_P.m_Parent.Invalidate();
								m_EC.siStatus.Caption = m_EC.SelBurnHint.GetStatusText();
							}
							break;
					}
				}
				if (m_DownBtn == MouseButtons.Middle)
				{
					HandlePanDrag(e.Location);
					m_Ctrl.ReInitializeOpenGL();
				}
				m_Ctrl.Capture = false;
				m_DownBtn = MouseButtons.None;
			}
		}

		/// <summary>
		/// Character 27 is the Escape key.
		/// </summary>
		void OnOGLPan_KeyPress(Object sender, KeyPressEventArgs e)
		{
			switch (e.KeyChar)
			{
				case (char)27:
					CancelOpenOp();
					break;
			}
		}

		/// <summary>
		/// Abandons any operation in progress in every mode: it clears hover flags, burn-hint
		/// flags, the selection list, the hint and link state machines and the selected hint's edit
		/// point, then repaints and blanks the status line.
		/// </summary>
		public void CancelOpenOp()
		{
			if (m_P.m_SuggestMatchPt != null)
				m_P.m_SuggestMatchPt.m_eFlags &= ~EEditFlags.Hovered;
			m_P.m_SuggestMatchPt = null;
			m_P.m_Parent.ClearBurnHintFlags();
			m_EC.Selector.Clear();
			m_EC.eAddHintState = EAddHintState.None;
			m_EC.eLinkEditState = ELinkEditState.NoPtSelected;
			m_P.m_Parent.ClearLinkEdit();
			m_P.m_Parent.UpdateMatchPtFlags();
			if (m_EC.SelBurnHint != null)
			{
				m_EC.SelBurnHint.m_iSelItem = -1;
				m_EC.SelBurnHint = null;
			}
			m_P.m_Parent.Invalidate();
			m_EC.siStatus.Caption = "";
		}

		/// <summary>
		/// Needs a current OpenGL context, so it runs from the context-created handler. The
		/// match-point mark is four triangles pointing out from the origin, 6 units long; it sets
		/// no color, so it takes the color current when it is called. The delete mark and the move
		/// mark set their own color. All marks are scaled by a multiple of m_dScale when drawn,
		/// which keeps them a fixed size in pixels.
		/// </summary>
		void GenerateOpenGLLists()
		{
			m_iMatchPtMarkLID = OGL.glGenLists(1);
			OGL.glNewList(m_iMatchPtMarkLID, OGL.GL_COMPILE);
			OGL.glBegin(OGL.GL_TRIANGLES);
			OGL.glVertex3f(0f, 0f, 0f);
			OGL.glVertex3f(-2f, 6f, 0f);
			OGL.glVertex3f(2f, 6f, 0f);
			OGL.glVertex3f(0f, 0f, 0f);
			OGL.glVertex3f(-2f, -6f, 0f);
			OGL.glVertex3f(2f, -6f, 0f);
			OGL.glVertex3f(0f, 0f, 0f);
			OGL.glVertex3f(6f, -2f, 0f);
			OGL.glVertex3f(6f, 2f, 0f);
			OGL.glVertex3f(0f, 0f, 0f);
			OGL.glVertex3f(-6f, -2f, 0f);
			OGL.glVertex3f(-6f, 2f, 0f);
			OGL.glEnd();
			OGL.glEndList();

			m_iDelMatchPtMarkLID = OGL.glGenLists(1);
			OGL.glNewList(m_iDelMatchPtMarkLID, OGL.GL_COMPILE);
			OGL.glDisable(OGL.GL_POLYGON_SMOOTH);
			OGL.glBegin(OGL.GL_POLYGON);
			OGL.glColor4f(1f, 0.2f, 0.2f, 0.9f);
			OGL.glVertex3f(1f, 0f, 0f);
			OGL.glVertex3f(3f, 2f, 0f);
			OGL.glVertex3f(3f, 3f, 0f);
			OGL.glVertex3f(2f, 3f, 0f);
			OGL.glVertex3f(0f, 1f, 0f);
			OGL.glVertex3f(-2f, 3f, 0f);
			OGL.glVertex3f(-3f, 3f, 0f);
			OGL.glVertex3f(-3f, 2f, 0f);
			OGL.glVertex3f(-1f, 0f, 0f);
			OGL.glVertex3f(-3f, -2f, 0f);
			OGL.glVertex3f(-3f, -3f, 0f);
			OGL.glVertex3f(-2f, -3f, 0f);
			OGL.glVertex3f(0f, -1f, 0f);
			OGL.glVertex3f(2f, -3f, 0f);
			OGL.glVertex3f(3f, -3f, 0f);
			OGL.glVertex3f(3f, -2f, 0f);
			OGL.glEnd();
			OGL.glEnable(OGL.GL_POLYGON_SMOOTH);
			OGL.glEndList();

			m_iMoveMarkLID = OGL.glGenLists(1);
			OGL.glNewList(m_iMoveMarkLID, OGL.GL_COMPILE);
			OGL.glDisable(OGL.GL_POLYGON_SMOOTH);
			OGL.glColor4f(1f, 0.2f, 0.2f, 0.9f);
			OGLH.glhCircle(0.0f, 0.0f, 0.0f, 3.0f, 8);
			OGLH.glhRing(0.0f, 0.0f, 0.0f, 6.0f, 10.0f, 16);
			OGL.glEnable(OGL.GL_POLYGON_SMOOTH);
			OGL.glEndList();
		}

		/// <summary>
		/// Each ID is reset to 0 after deletion, so a repeated release deletes nothing twice.
		/// </summary>
		void ReleaseOpenGLLists()
		{
			if (m_iMatchPtMarkLID != 0)
			{
				OGL.glDeleteLists(m_iMatchPtMarkLID, 1);
				m_iMatchPtMarkLID = 0;
			}
			if (m_iDelMatchPtMarkLID != 0)
			{
				OGL.glDeleteLists(m_iDelMatchPtMarkLID, 1);
				m_iDelMatchPtMarkLID = 0;
			}
			if (m_iMoveMarkLID != 0)
			{
				OGL.glDeleteLists(m_iMoveMarkLID, 1);
				m_iMoveMarkLID = 0;
			}
		}

		void OnOGLPan_OpenGLContextCreated(Object sender, EventArgs e)
		{
			// OpenGL rendering context has been initialized and made current.
			// This means we can generate textures and display lists.
			GenerateOpenGLLists();
		}

		void OnOGLPan_OpenGLContextReleased(Object sender, EventArgs e)
		{
			// OpenGL rendering context is about to be released.
			// Give the application a chance to clean up.
			ReleaseOpenGLLists();
		}


		/// <summary>
		/// Builds an orthographic projection that spans exactly the world area that
		/// ToRealWorldCoord maps the control onto. With near -100 and far 100, a larger z lies
		/// nearer the viewer, so with depth testing the layers drawn at z 2, 10, 11 and 20 appear
		/// over the model at z 0. Blending with source alpha allows the translucent overlays drawn
		/// later.
		/// </summary>
		void OnOGLPan_InitializeOpenGL(Object sender, EventArgs e)
		{
			OGL.glMatrixMode(OGL.GL_PROJECTION);
			OGL.glLoadIdentity();
			OGL.glOrtho(m_ptViewCenter.dX - 0.5 * m_dScale * m_Ctrl.Width,
				m_ptViewCenter.dX + 0.5 * m_dScale * m_Ctrl.Width,
				m_ptViewCenter.dY - 0.5 * m_dScale * m_Ctrl.Height,
				m_ptViewCenter.dY + 0.5 * m_dScale * m_Ctrl.Height, -100.0, 100.0);
			OGL.glClearColor(m_Ctrl.BackColor.R / 255f, m_Ctrl.BackColor.G / 255f, m_Ctrl.BackColor.B / 255f, 0f);
			OGL.glClearDepth(100.0);
			OGL.glEnable(OGL.GL_DEPTH_TEST);
			OGL.glViewport(0, 0, m_Ctrl.Width, m_Ctrl.Height);
			OGL.glEnable(OGL.GL_BLEND);
			OGL.glBlendFunc(OGL.GL_SRC_ALPHA, OGL.GL_ONE_MINUS_SRC_ALPHA);
			OGL.glEnable(OGL.GL_POLYGON_SMOOTH);
			OGL.glHint(OGL.GL_POLYGON_SMOOTH_HINT, OGL.GL_NICEST);
		}

		void DrawMatchingPoints()
		{
			OGL.glPushMatrix();
			OGL.glTranslatef(0f, 0f, 10.0f);
			m_P.DrawMatchPoints(m_EC, m_iMatchPtMarkLID, m_dScale);
			OGL.glPopMatrix();
		}

		/// <summary>
		/// Index -1 is visited in addition to each hole index. Each link may carry a forward hint
		/// and a backward hint, and either may be null.
		/// </summary>
		void DrawBurnHints()
		{
			OGL.glPushMatrix();
			OGL.glTranslatef(0f, 0f, 10.0f);
			for (int i = -1; i < m_P.m_Holes.Count; i++)
			{
				List<CMPtLink> MPtLinks = m_P.GetContourByID(i).m_MPtLinks;
				if (MPtLinks != null)
				{
					foreach (CMPtLink Link in MPtLinks)
					{
						if (Link.m_BHFwd != null)
							Link.m_BHFwd.DrawOrtho(m_P.m_iID, m_EC, m_iMatchPtMarkLID, m_dScale);
						if (Link.m_BHBack != null)
							Link.m_BHBack.DrawOrtho(m_P.m_iID, m_EC, m_iMatchPtMarkLID, m_dScale);
					}
				}
			}
			OGL.glPopMatrix();
		}

		/// <summary>
		/// During a left drag, a translucent copy of the profile is drawn shifted by the current
		/// delta. While the cursor is over the control, the opposite profile's match points, the
		/// reference marker and, during a drag, the target marker and a connecting line are drawn
		/// as well.
		/// </summary>
		void DrawMoveProfileState()
		{
			if (m_DownBtn == MouseButtons.Left)
			{
				// vykresli jiny obrys profilu
				C2DPoint Delta = m_ptDragEnd - m_ptRefOrigin;
				OGL.glColor4f(1.0f, 0.2f, 0.2f, 0.7f);
				OGL.glPushMatrix();
				OGL.glTranslatef(Delta.fX, Delta.fY, 2.0f);
				m_P.DrawOrthoModel();
				OGL.glPopMatrix();
			}
			if (m_bMouseOver)
			{
				// vykresli match pointy obou profilu
				OGL.glPushMatrix();
				OGL.glTranslatef(0, 0, 10.0f);
				m_P.GetOppositeProfile().DrawMatchPoints(m_EC, m_iMatchPtMarkLID, m_dScale);
				OGL.glPopMatrix();
				// vykresli refernecni bod
				OGL.glPushMatrix();
				OGL.glTranslatef(m_ptRefOrigin.fX, m_ptRefOrigin.fY, 11.0f);
				OGL.glScaled(m_dScale, m_dScale, m_dScale);
				OGL.glCallList(m_iMoveMarkLID);
				OGL.glPopMatrix();
				if (m_DownBtn == MouseButtons.Left)
				{
					// vykresli cilovy bod
					OGL.glPushMatrix();
					OGL.glTranslatef(m_ptDragEnd.fX, m_ptDragEnd.fY, 11.0f);
					OGL.glScaled(m_dScale, m_dScale, m_dScale);
					OGL.glCallList(m_iMoveMarkLID);
					OGL.glPopMatrix();
					// vykresli spojnici
					OGL.glLineWidth(2.0f);
					OGL.glEnable(OGL.GL_LINE_SMOOTH);
					OGL.glHint(OGL.GL_LINE_SMOOTH_HINT, OGL.GL_NICEST);
					OGL.glColor4f(1.0f, 0.2f, 0.2f, 0.9f);
					OGL.glBegin(OGL.GL_LINES);
					OGL.glVertex3f(m_ptRefOrigin.fX, m_ptRefOrigin.fY, 11.0f);
					OGL.glVertex3f(m_ptDragEnd.fX, m_ptDragEnd.fY, 11.0f);
					OGL.glEnd();
					OGL.glDisable(OGL.GL_LINE_SMOOTH);
				}
			}
		}

		/// <summary>
		/// The angle is converted to degrees for glRotatef and the arc. The ghost profile is
		/// rotated about the pivot by translating there, rotating and translating back. The arc
		/// uses one segment per 10 degrees plus one; for example, 45° gives 5 segments.
		/// </summary>
		void DrawRotateProfileState()
		{
			double dRotAngle = m_dRotAngle * (180.0 / Math.PI);
			if (m_DownBtn == MouseButtons.Left)
			{
				// vykresli jiny obrys profilu
				OGL.glColor4f(1.0f, 0.2f, 0.2f, 0.7f);
				OGL.glPushMatrix();
				OGL.glTranslatef(m_ptRefOrigin.fX, m_ptRefOrigin.fY, 2.0f);
				OGL.glRotatef((float)dRotAngle, 0f, 0f, 1.0f);
				OGL.glTranslatef(-m_ptRefOrigin.fX, -m_ptRefOrigin.fY, 2.0f);
				m_P.DrawOrthoModel();
				OGL.glPopMatrix();
			}
			if (m_bMouseOver)
			{
				// vykresli match pointy obou profilu
				OGL.glPushMatrix();
				OGL.glTranslatef(0, 0, 10.0f);
				m_P.GetOppositeProfile().DrawMatchPoints(m_EC, m_iMatchPtMarkLID, m_dScale);
				OGL.glPopMatrix();
				// vykresli refernecni bod
				OGL.glPushMatrix();
				OGL.glTranslatef(m_ptRefOrigin.fX, m_ptRefOrigin.fY, 11.0f);
				OGL.glScaled(m_dScale, m_dScale, m_dScale);
				OGL.glCallList(m_iMoveMarkLID);
				OGL.glPopMatrix();
				if (m_DownBtn == MouseButtons.Left)
				{
					// vykresli spojnici
					OGL.glLineWidth(2.0f);
					OGL.glEnable(OGL.GL_LINE_SMOOTH);
					OGL.glHint(OGL.GL_LINE_SMOOTH_HINT, OGL.GL_NICEST);
					OGL.glColor4f(1.0f, 0.2f, 0.2f, 0.9f);
					OGL.glBegin(OGL.GL_LINES);
					OGL.glVertex3f(m_ptRefOrigin.fX, m_ptRefOrigin.fY, 11.0f);
					OGL.glVertex3f(m_ptRefOrigin.fX + (float)(100.0 * m_dScale), m_ptRefOrigin.fY, 11.0f);
					OGL.glVertex3f(m_ptRefOrigin.fX, m_ptRefOrigin.fY, 11.0f);
					OGL.glVertex3f(m_ptRefOrigin.fX + (float)(100.0 * m_dScale * Math.Cos(m_dRotAngle)),
						m_ptRefOrigin.fY + (float)(100.0 * m_dScale * Math.Sin(m_dRotAngle)), 11.0f);
					OGL.glEnd();
					OGL.glDisable(OGL.GL_LINE_SMOOTH);
					OGL.glDisable(OGL.GL_POLYGON_SMOOTH);
					// vykresli kruh vyznacujici uhel
					OGL.glColor4f(1.0f, 0.2f, 0.2f, 0.5f);
					OGLH.glhCircSection(m_ptRefOrigin.fX, m_ptRefOrigin.fY, 11.0f, (float)(70.0f * m_dScale), 
						0f, (float)dRotAngle, (int)Math.Floor(Math.Abs(dRotAngle) / 10.0) + 1);
					OGL.glEnable(OGL.GL_POLYGON_SMOOTH);
				}
			}
		}

		/// <summary>
		/// While a hint is being edited, the selected hint is also drawn for profile id 1 - m_iID,
		/// so for profile 0 this passes 1. Its flags are forced to Selected and Grayed for this one
		/// draw and then restored, so the override does not persist.
		/// </summary>
		void DrawEditHintState()
		{
			if (m_bMouseOver && m_EC.eAddHintState == EAddHintState.MovingHintPoint && 
				m_DownBtn == MouseButtons.Left)
			{
				OGL.glPushMatrix();
				OGL.glTranslatef(m_ptDragEnd.fX, m_ptDragEnd.fY, 11.0f);
				OGL.glScaled(m_dScale, m_dScale, m_dScale);
				OGL.glCallList(m_iMoveMarkLID);
				OGL.glPopMatrix();
			}
			if (m_EC.eAddHintState == EAddHintState.MoveHintPoint || 
				m_EC.eAddHintState == EAddHintState.MovingHintPoint)
			{
				EEditFlags SaveFlags = m_EC.SelBurnHint.m_eFlags;
				m_EC.SelBurnHint.m_eFlags = EEditFlags.Selected | EEditFlags.Grayed;
				m_EC.SelBurnHint.DrawOrtho(1 - m_P.m_iID, m_EC, m_iMatchPtMarkLID, m_dScale);
				m_EC.SelBurnHint.m_eFlags = SaveFlags;
			}
		}

		/// <summary>
		/// Draws in this order: clear, axes, this profile, the opposite profile at low alpha, the
		/// mode overlay, the hovered segment, all match points, the suggested match point, and the
		/// burn hints. glFinish blocks until the frame has been rendered.
		/// </summary>
		void OnOGLPan_OpenGLDraw(Object sender, PaintEventArgs e)
		{
			// draws the scene
			OGL.glClear(OGL.GL_COLOR_BUFFER_BIT | OGL.GL_DEPTH_BUFFER_BIT);
			OGL.glMatrixMode(OGL.GL_MODELVIEW);
			OGL.glLoadIdentity();

			DrawCoordinateGrid();
			
			OGL.glLineWidth(1.0f);
			// vykresleni obrysoveho modelu
			if (m_eWorkMode == EWorkMode.Move || m_eWorkMode == EWorkMode.Rotate)
			{
				if (m_DownBtn == MouseButtons.Left)
					OGL.glColor4f(.3f, 0.3f, 0.6f, 0.4f);
				else
					OGL.glColor3f(.3f, 0.3f, 0.6f);
			}
			else
				OGL.glColor3f(.3f, 0.3f, 0.6f);
			m_P.DrawOrthoModel();
			// vykreslime opacny obrys pro urceni, jestli je plne uzavreny
			if (m_eWorkMode == EWorkMode.Move || m_eWorkMode == EWorkMode.Rotate)
			{
				if (m_bMouseOver)
					OGL.glColor4f(.3f, 0.3f, 0.6f, 0.19f);
				else
					OGL.glColor4f(.3f, 0.3f, 0.6f, 0.19f);
			}
			else
				OGL.glColor4f(.3f, 0.3f, 0.6f, 0.19f);
			m_P.GetOppositeProfile().DrawOrthoModel();
			// pokud se posouva profil, vykresli jeho posunuty obrys
			switch (m_eWorkMode)
			{
				case EWorkMode.Move:
					DrawMoveProfileState();
					break;
				case EWorkMode.Rotate:
					DrawRotateProfileState();
					break;
				case EWorkMode.EditHint:
					DrawEditHintState();
					break;
			}
			// vykresli suggestovany segment
			if (m_P.m_HoverSeg != null)
			{
				// nastav povolenou odchylku pro kruhovy segment
				if (m_P.m_HoverSeg is C2DCircArcSegment)
					(m_P.m_HoverSeg as C2DCircArcSegment).SetAllowedDelta(m_P.m_dMaxDelta);
				// vykresli segment
				OGL.glLineWidth(3.0f);
				OGL.glColor3f(0.4f, 0.1f, 0.8f);
				OGL.glBegin(OGL.GL_LINE_STRIP);
				m_P.m_HoverSeg.DrawWireModel(true, true);
				OGL.glEnd();
			}
			// vykresleni vsech matchpointu
			DrawMatchingPoints();
			// vykresleni suggestovaneho matchpointu
			if (m_P.m_SuggestMatchPt != null)
			{
				switch (m_eWorkMode)
				{
					case EWorkMode.AddMatchPt:
						OGL.glColor4f(0.9f, 0.25f, 0.1f, 0.8f);

						// vykresleni matchpointu
						OGL.glPushMatrix();
						OGL.glTranslatef(m_P.m_SuggestMatchPt.m_ptPos.fX,
							m_P.m_SuggestMatchPt.m_ptPos.fY, 20f);
						// The suggested point uses the same mark as the existing match points,
						// drawn 1.5 times larger and at z 20 so that it lies on top of them.
						OGL.glScaled(1.5 * m_dScale, 1.5 * m_dScale, 1.0);
						OGL.glCallList(m_iMatchPtMarkLID);
						OGL.glPopMatrix();
						break;
					case EWorkMode.DeleteMatchPt:
						OGL.glPushMatrix();
						OGL.glTranslatef(m_P.m_SuggestMatchPt.m_ptPos.fX,
							m_P.m_SuggestMatchPt.m_ptPos.fY, 20f);
						OGL.glScaled(3.0 * m_dScale, 3.0 * m_dScale, 1.0);
						OGL.glCallList(m_iDelMatchPtMarkLID);
						OGL.glPopMatrix();
						break;
					case EWorkMode.DeleteLink:
						OGL.glPushMatrix();
						OGL.glTranslatef(m_P.m_SuggestMatchPt.m_ptPos.fX,
							m_P.m_SuggestMatchPt.m_ptPos.fY, 20f);
						OGL.glScaled(3.0 * m_dScale, 3.0 * m_dScale, 1.0);
						OGL.glCallList(m_iDelMatchPtMarkLID);
						OGL.glPopMatrix();
						break;
				}
			}

			DrawBurnHints();

			// Flush OpenGL calls and wait.
			OGL.glFlush();
			OGL.glFinish();
		}

		/// <summary>
		/// Draws the X axis in red and the Y axis in green from the world origin. Each is
		/// 100·m_dScale long, which is always 100 pixels on screen whatever the zoom.
		/// </summary>
		void DrawCoordinateGrid()
		{
			OGL.glLineWidth(1.0f);

			OGL.glColor3f(1.0f, 0f, 0f);
			OGL.glBegin(OGL.GL_LINES);
			OGL.glVertex3f(0.0f, 0.0f, 0.0f);
			OGL.glVertex3f((float)(100.0 * m_dScale), 0.0f, 0.0f);
			OGL.glEnd();

			OGL.glColor3f(0, 1.0f, 0f);
			OGL.glBegin(OGL.GL_LINES);
			OGL.glVertex3f(0.0f, 0.0f, 0.0f);
			OGL.glVertex3f(0.0f, (float)(100.0 * m_dScale), 0.0f);
			OGL.glEnd();
		}
	}
}
