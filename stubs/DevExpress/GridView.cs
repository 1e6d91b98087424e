// Stand-in for the DevExpress WinForms library (XtraGrid views: BaseView, GridView and their option holders),
// written for this project. A row handle is the index of a row among the shown rows of the bound DataTable
// (its Rows in order, less deleted ones); the grid is read-only, unsorted and ungrouped.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode { Default, Never }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int focusedRowHandle)
        {
            FocusedRowHandle = focusedRowHandle;
        }

        public int FocusedRowHandle { get; }
    }

    /// <summary>A view of a GridControl.</summary>
    public class BaseView : Component, ISupportInitialize
    {
        private GridControl m_GridControl;

        public string Name { get; set; }

        public GridControl GridControl
        {
            get { return m_GridControl; }
            set
            {
                m_GridControl = value;
                if (value != null && value.MainView == null)
                    value.MainView = this;
            }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    /// <summary>
    /// Shows the visible columns (by VisibleIndex) of the bound DataTable's rows, one focused row, with a header line.
    /// </summary>
    public class GridView : BaseView
    {
        internal const int InvalidRowHandle = int.MinValue;

        private readonly List<DataRow> m_Rows = new List<DataRow>();
        private int m_FocusedRowHandle = InvalidRowHandle;
        private DataRow m_FocusedRow;
        private int m_TopRow;
        private bool m_ScrollShown;
        private bool m_SettingScroll;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
        }

        public GridColumnCollection Columns { get; }

        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;

        internal void RaiseMouseDown(MouseEventArgs e) => MouseDown?.Invoke(this, e);
        internal void RaiseMouseUp(MouseEventArgs e) => MouseUp?.Invoke(this, e);
        internal void RaiseMouseMove(MouseEventArgs e) => MouseMove?.Invoke(this, e);

        // ---- rows and focus ----

        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < m_Rows.Count;

        public DataRow GetDataRow(int rowHandle) => IsValidRowHandle(rowHandle) ? m_Rows[rowHandle] : null;

        /// <summary>The handle of the row at this index of the DataTable's Rows.</summary>
        public int GetRowHandle(int dataSourceIndex)
        {
            DataTable t = GridControl?.Table;
            if (t == null || dataSourceIndex < 0 || dataSourceIndex >= t.Rows.Count)
                return InvalidRowHandle;
            int h = m_Rows.IndexOf(t.Rows[dataSourceIndex]);
            return h >= 0 ? h : InvalidRowHandle;
        }

        public int FocusedRowHandle
        {
            get { return m_FocusedRowHandle; }
            set
            {
                if (value != InvalidRowHandle && !IsValidRowHandle(value))
                    return;
                SetFocusedRow(value);
            }
        }

        private void SetFocusedRow(int rowHandle)
        {
            int prev = m_FocusedRowHandle;
            DataRow prevRow = m_FocusedRow;
            m_FocusedRowHandle = rowHandle;
            m_FocusedRow = GetDataRow(rowHandle);
            EnsureVisible(rowHandle);
            Invalidate();
            if (prev != rowHandle || prevRow != m_FocusedRow)
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(rowHandle));
        }

        internal void DataSourceChanged()
        {
            m_FocusedRowHandle = InvalidRowHandle;
            m_FocusedRow = null;
            m_TopRow = 0;
            DataChanged();
        }

        /// <summary>Re-reads the table's rows; the focus stays on its row while that row is shown.</summary>
        internal void DataChanged()
        {
            m_Rows.Clear();
            DataTable t = GridControl?.Table;
            if (t != null)
                foreach (DataRow r in t.Rows)
                    if (r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached)
                        m_Rows.Add(r);

            int h;
            int idx = m_FocusedRow != null ? m_Rows.IndexOf(m_FocusedRow) : -1;
            if (m_Rows.Count == 0)
                h = InvalidRowHandle;
            else if (idx >= 0)
                h = idx;
            else if (m_FocusedRowHandle < 0)
                h = 0;
            else
                h = Math.Min(m_FocusedRowHandle, m_Rows.Count - 1);
            UpdateScroll();
            SetFocusedRow(h);
        }

        internal void OnKeyDown(KeyEventArgs e)
        {
            if (m_Rows.Count == 0 || e.Modifiers != Keys.None)
                return;
            int cur = Math.Max(0, m_FocusedRowHandle);
            int page = Math.Max(1, RowCapacity - 1);
            int h;
            switch (e.KeyCode)
            {
                case Keys.Up: h = cur - 1; break;
                case Keys.Down: h = cur + 1; break;
                case Keys.PageUp: h = cur - page; break;
                case Keys.PageDown: h = cur + page; break;
                case Keys.Home: h = 0; break;
                case Keys.End: h = m_Rows.Count - 1; break;
                default: return;
            }
            FocusedRowHandle = Math.Max(0, Math.Min(m_Rows.Count - 1, h));
            e.Handled = true;
        }

        // ---- layout ----

        private int HeaderHeight => GridControl.Font.Height + 8;

        private int RowHeight
        {
            get
            {
                int h = GridControl.Font.Height + 6;
                foreach (GridColumn c in Columns.List)
                    if (c.ColumnEdit is RepositoryItemImageComboBox ic && ic.SmallImages is ImageList il)
                        h = Math.Max(h, il.ImageSize.Height + 2);
                return h;
            }
        }

        // Inside the one-pixel border, less the scroll bar when it shows.
        private Rectangle DataArea
        {
            get
            {
                Rectangle c = GridControl.ClientRectangle;
                int sbw = m_ScrollShown ? GridControl.VScroll.Width : 0;
                return new Rectangle(1, 1, Math.Max(0, c.Width - 2 - sbw), Math.Max(0, c.Height - 2));
            }
        }

        private int RowCapacity => Math.Max(1, (GridControl.ClientSize.Height - 2 - HeaderHeight) / RowHeight);

        internal void UpdateScroll()
        {
            GridControl gc = GridControl;
            if (gc == null)
                return;
            int cap = RowCapacity;
            m_TopRow = Math.Max(0, Math.Min(m_TopRow, m_Rows.Count - cap));
            m_ScrollShown = m_Rows.Count > cap;
            VScrollBar sb = gc.VScroll;
            m_SettingScroll = true;
            try
            {
                Size cs = gc.ClientSize;
                sb.SetBounds(cs.Width - 1 - sb.Width, 1, sb.Width, Math.Max(0, cs.Height - 2));
                if (m_ScrollShown)
                {
                    sb.Minimum = 0;
                    sb.Maximum = m_Rows.Count - 1;
                    sb.LargeChange = cap;
                    sb.SmallChange = 1;
                    sb.Value = m_TopRow;
                }
                sb.Visible = m_ScrollShown;
            }
            finally
            {
                m_SettingScroll = false;
            }
            Invalidate();
        }

        internal void OnScrolled()
        {
            if (m_SettingScroll)
                return;
            m_TopRow = GridControl.VScroll.Value;
            UpdateScroll();
        }

        internal void ScrollBy(int rows)
        {
            if (GridControl == null)
                return;
            m_TopRow += rows;
            UpdateScroll();
        }

        private void EnsureVisible(int rowHandle)
        {
            if (GridControl == null || !IsValidRowHandle(rowHandle))
                return;
            int cap = RowCapacity;
            if (rowHandle < m_TopRow)
                m_TopRow = rowHandle;
            else if (rowHandle >= m_TopRow + cap)
                m_TopRow = rowHandle - cap + 1;
            UpdateScroll();
        }

        private List<GridColumn> VisibleColumns()
        {
            return Columns.List.Where(c => c.Visible)
                               .OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex)
                               .ToList();
        }

        // Fixed-width columns keep their width; the others share the rest equally.
        private static int[] ColumnWidths(List<GridColumn> cols, int total)
        {
            int[] w = new int[cols.Count];
            int fixedSum = 0, free = 0;
            for (int i = 0; i < cols.Count; i++)
            {
                if (cols[i].OptionsColumn.FixedWidth) { w[i] = GridColumn.FixedWidthValue; fixedSum += w[i]; }
                else free++;
            }
            int rest = Math.Max(0, total - fixedSum);
            int done = 0;
            for (int i = 0, k = 0; i < cols.Count; i++)
            {
                if (cols[i].OptionsColumn.FixedWidth)
                    continue;
                k++;
                w[i] = k == free ? rest - done : rest / free;
                done += w[i];
            }
            return w;
        }

        public GridHitInfo CalcHitInfo(Point pt)
        {
            if (GridControl == null)
                return new GridHitInfo(pt, GridHitTest.None, InvalidRowHandle);
            Rectangle area = DataArea;
            if (!area.Contains(pt))
                return new GridHitInfo(pt, GridHitTest.None, InvalidRowHandle);
            int y = pt.Y - area.Top - HeaderHeight;
            if (y < 0)
                return new GridHitInfo(pt, GridHitTest.Column, InvalidRowHandle);
            int h = m_TopRow + y / RowHeight;
            if (h < m_Rows.Count)
                return new GridHitInfo(pt, GridHitTest.RowCell, h);
            return new GridHitInfo(pt, GridHitTest.EmptyRow, InvalidRowHandle);
        }

        // ---- drawing ----

        internal void Invalidate() => GridControl?.Invalidate();

        internal void Paint(Graphics g)
        {
            GridControl gc = GridControl;
            g.Clear(SystemColors.Window);
            Rectangle area = DataArea;
            List<GridColumn> cols = VisibleColumns();
            int[] widths = ColumnWidths(cols, area.Width);
            int hh = HeaderHeight, rh = RowHeight;
            Font font = gc.Font;

            using (StringFormat fmt = new StringFormat(StringFormatFlags.NoWrap))
            using (Pen gridPen = new Pen(SystemColors.ControlLight))
            {
                fmt.LineAlignment = StringAlignment.Center;
                fmt.Trimming = StringTrimming.EllipsisCharacter;
                fmt.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;

                // header line
                g.FillRectangle(SystemBrushes.Control, area.Left, area.Top, area.Width, hh);
                int x = area.Left;
                for (int i = 0; i < cols.Count; i++)
                {
                    Rectangle r = new Rectangle(x, area.Top, widths[i], hh);
                    g.DrawString(cols[i].Caption ?? string.Empty, font, SystemBrushes.ControlText, Rectangle.Inflate(r, -4, 0), fmt);
                    g.DrawLine(SystemPens.ControlDark, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                    x += widths[i];
                }
                g.DrawLine(SystemPens.ControlDark, area.Left, area.Top + hh - 1, area.Right - 1, area.Top + hh - 1);

                // rows
                int y = area.Top + hh;
                for (int h = m_TopRow; h < m_Rows.Count && y < area.Bottom; h++, y += rh)
                {
                    bool focused = h == m_FocusedRowHandle;
                    Color fore = focused ? SystemColors.HighlightText : SystemColors.WindowText;
                    if (focused)
                        g.FillRectangle(gc.Focused ? SystemBrushes.Highlight : SystemBrushes.ControlDark, area.Left, y, area.Width, rh);
                    x = area.Left;
                    for (int i = 0; i < cols.Count; i++)
                    {
                        Rectangle cell = new Rectangle(x, y, widths[i], rh);
                        Region oldClip = g.Clip;
                        g.SetClip(Rectangle.Intersect(cell, area));
                        DrawCell(g, cols[i], m_Rows[h], cell, font, fore, fmt);
                        g.Clip = oldClip;
                        g.DrawLine(gridPen, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
                        x += widths[i];
                    }
                    g.DrawLine(gridPen, area.Left, y + rh - 1, area.Right - 1, y + rh - 1);
                }
            }
            ControlPaint.DrawBorder(g, gc.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        private static void DrawCell(Graphics g, GridColumn col, DataRow row, Rectangle cell, Font font, Color fore, StringFormat fmt)
        {
            object value = col.FieldName != null && row.Table.Columns.Contains(col.FieldName) ? row[col.FieldName] : null;
            string text = value == null || value is DBNull ? string.Empty : value.ToString();
            Rectangle textRect = Rectangle.Inflate(cell, -4, 0);

            if (col.ColumnEdit is RepositoryItemImageComboBox ic)
            {
                var item = ic.FindItem(value);
                ImageList il = ic.SmallImages as ImageList;
                bool hasImage = item != null && il != null && item.ImageIndex >= 0 && item.ImageIndex < il.Images.Count;
                if (item != null)
                    text = ic.GlyphAlignment == HorzAlignment.Center ? string.Empty : item.Description ?? string.Empty;
                if (hasImage)
                {
                    Size isz = il.ImageSize;
                    int iy = cell.Top + (cell.Height - isz.Height) / 2;
                    int ix = ic.GlyphAlignment == HorzAlignment.Center ? cell.Left + (cell.Width - isz.Width) / 2 : textRect.Left;
                    il.Draw(g, ix, iy, item.ImageIndex);
                    if (ic.GlyphAlignment != HorzAlignment.Center)
                        textRect = new Rectangle(ix + isz.Width + 4, cell.Top, Math.Max(0, cell.Right - 4 - (ix + isz.Width + 4)), cell.Height);
                }
            }

            if (text.Length > 0)
                using (Brush b = new SolidBrush(fore))
                    g.DrawString(text, font, b, textRect, fmt);
        }
    }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    public class GridOptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowFilterIncrementalSearch { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
        public bool AllowMultiSelectInCheckedFilterPopup { get; set; } = true;
        public bool FilterEditorUseMenuForOperandsAndOperators { get; set; } = true;
        public bool ShowAllTableValuesInCheckedFilterPopup { get; set; } = true;
    }

    public class GridOptionsFind
    {
        public bool AllowFindPanel { get; set; } = true;
        public bool HighlightFindResults { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
        public bool ShowAutoFilterRowItem { get; set; } = true;
        public bool ShowDateTimeGroupIntervalItems { get; set; } = true;
        public bool ShowGroupSortSummaryItems { get; set; } = true;
        public bool ShowSplitItem { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public class GridOptionsView
    {
        public bool ShowDetailButtons { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool ShowGroupExpandCollapseButtons { get; set; } = true;
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }
}
