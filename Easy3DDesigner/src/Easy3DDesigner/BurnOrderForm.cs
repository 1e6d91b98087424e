/*
 * Shows the workpiece's burn-order section table in a grid and lets the user reorder it by
 * dragging rows, regenerating G-code after each drop. The grid is bound straight to that table, so
 * MoveRow edits the table and the grid follows. Focusing a row puts its section into the edit
 * context's SelBurnSec and invalidates the workpiece so it redraws. Closing the form clears that
 * selection and the parent's reference to this window. A drag runs from mouse down (arm), to mouse
 * move (start), to drag over (allow or refuse), to drop (MoveRow).
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Easy3DDesigner
{
  public partial class BurnOrderForm : XtraForm
  {
    private MainForm         m_Parent;
    private CEasy3DWpc       m_Wpc;
    public  CEditContext     m_EC;
    /// <summary>
    /// Hit info of the last plain left press on a data row; null when no drag is armed, and cleared
    /// on mouse up or once a drag starts.
    /// </summary>
    private GridHitInfo      m_MouseDownInfo;

    public BurnOrderForm(MainForm Parent, CEditContext EC, CEasy3DWpc Wpc)
    {
      m_Parent = Parent;
      m_EC = EC;
      m_Wpc = Wpc;
      m_MouseDownInfo = null;

      InitializeComponent();

      Owner = Parent;

      BurnOrderGridCtrl.DataSource = m_Wpc.m_BurnOrder.m_Sections;
    }

    private void MoveRow(int iSrcR, int iDstR)
    {
      // Dropping a row on itself, or on the row just below it, would leave the order unchanged, so
      // nothing is done.
      if (iSrcR == iDstR || iSrcR == iDstR - 1)
        return;

      System.Data.DataRow SrcR = BurnOrderGridView.GetDataRow(iSrcR);
      System.Data.DataRow DstR = BurnOrderGridView.GetDataRow(iDstR);
      // A fresh row is built from the source's three columns and inserted in place of the removed
      // one.
      System.Data.DataRow NewR = m_Wpc.m_BurnOrder.m_Sections.NewRow();
      NewR["Section"] = SrcR["Section"];
      NewR["Label"] = SrcR["Label"];
      NewR["Direction"] = SrcR["Direction"];

      int idxSrc = m_Wpc.m_BurnOrder.m_Sections.Rows.IndexOf(SrcR);
      m_Wpc.m_BurnOrder.m_Sections.Rows.RemoveAt(idxSrc);

      // The destination index is read after the removal so it reflects the shift: with A,B,C,D,
      // moving A onto D leaves B,C,D, D is at 2, and the result is B,C,A,D.
      int idxDst = m_Wpc.m_BurnOrder.m_Sections.Rows.IndexOf(DstR);
      // A destination row not found in the table, such as after a drop on empty space, means
      // append at the end.
      if (idxDst < 0)
        idxDst = m_Wpc.m_BurnOrder.m_Sections.Rows.Count;

      m_Wpc.m_BurnOrder.m_Sections.Rows.InsertAt(NewR, idxDst);
      BurnOrderGridView.FocusedRowHandle = BurnOrderGridView.GetRowHandle(idxDst);
    }

    private void BurnOrderForm_Load(object sender, EventArgs e)
    {
    }

    private void BurnOrderForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      m_Parent.m_BurnOrderWin = null;
      m_EC.SelBurnSec = null;
      m_Wpc.Invalidate();
    }

    private void BurnOrderGridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
    {
      if (BurnOrderGridView.IsValidRowHandle(e.FocusedRowHandle))
        m_EC.SelBurnSec = BurnOrderGridView.GetDataRow(e.FocusedRowHandle)["Section"] as Geometry.CBurnSection;
      else
        m_EC.SelBurnSec = null;

      m_Wpc.Invalidate();
    }

    private void BurnOrderGridView_MouseDown(object sender, MouseEventArgs e)
    {
      m_MouseDownInfo = null;
      GridHitInfo ghi = BurnOrderGridView.CalcHitInfo(new Point(e.X, e.Y));
      // Modified clicks, other buttons and the new-item row never arm a drag.
      if (ModifierKeys == Keys.None && e.Button == MouseButtons.Left && ghi.InRow && ghi.RowHandle != DevExpress.XtraGrid.GridControl.NewItemRowHandle)
        m_MouseDownInfo = ghi;
    }

    private void BurnOrderGridView_MouseMove(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left && m_MouseDownInfo != null)
      {
        Size dragSize = SystemInformation.DragSize;
        // A box of the system drag size centred on the press point; the drag starts only once the
        // pointer leaves it.
        Rectangle dragRect = new Rectangle(new Point(m_MouseDownInfo.HitPoint.X - dragSize.Width / 2, m_MouseDownInfo.HitPoint.Y - dragSize.Height / 2), dragSize);
        if (!dragRect.Contains(new Point(e.X, e.Y)))
        {
          BurnOrderGridView.GridControl.DoDragDrop(m_MouseDownInfo, DragDropEffects.All);
          m_MouseDownInfo = null;
        }
      }
    }

    private void BurnOrderGridView_MouseUp(object sender, MouseEventArgs e)
    {
      m_MouseDownInfo = null;
    }

    private void BurnOrderGridCtrl_DragOver(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(typeof(GridHitInfo)))
      {
        GridHitInfo ghiSrc = e.Data.GetData(typeof(GridHitInfo)) as GridHitInfo;
        if (ghiSrc == null)
          return;

        DevExpress.XtraGrid.GridControl GridCtrl = sender as DevExpress.XtraGrid.GridControl;
        DevExpress.XtraGrid.Views.Grid.GridView GridView = GridCtrl.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
        GridHitInfo ghiDst = GridView.CalcHitInfo(GridCtrl.PointToClient(new Point(e.X, e.Y)));

        // A move is allowed onto another data row or onto the empty area below the rows, which
        // MoveRow turns into an append.
        if ((ghiDst.InRow && ghiDst.RowHandle != ghiSrc.RowHandle && ghiDst.RowHandle != DevExpress.XtraGrid.GridControl.NewItemRowHandle) || ghiDst.HitTest == GridHitTest.EmptyRow)
          e.Effect = DragDropEffects.Move;
        else
          e.Effect = DragDropEffects.None;
      }
    }

    private void BurnOrderGridCtrl_DragDrop(object sender, DragEventArgs e)
    {
      DevExpress.XtraGrid.GridControl GridCtrl = BurnOrderGridCtrl;
      DevExpress.XtraGrid.Views.Grid.GridView GridView = GridCtrl.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
      GridHitInfo ghiSrc = e.Data.GetData(typeof(GridHitInfo)) as GridHitInfo;
      GridHitInfo ghiDst = GridView.CalcHitInfo(GridCtrl.PointToClient(new Point(e.X, e.Y)));

      MoveRow(ghiSrc.RowHandle, ghiDst.RowHandle);
      // The burn order changed, so the G-code is generated again.
      m_Wpc.GenGCode();
    }
  }
}
