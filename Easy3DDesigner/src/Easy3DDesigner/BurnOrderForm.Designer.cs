namespace Easy3DDesigner
{
  partial class BurnOrderForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BurnOrderForm));
      this.SectionsLab = new DevExpress.XtraEditors.LabelControl();
      this.BurnOrderGridCtrl = new DevExpress.XtraGrid.GridControl();
      this.BurnOrderGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.colSectionName = new DevExpress.XtraGrid.Columns.GridColumn();
      this.colDirection = new DevExpress.XtraGrid.Columns.GridColumn();
      this.DirectionColEdit = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
      this.DirectionImgList = new System.Windows.Forms.ImageList(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.BurnOrderGridCtrl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.BurnOrderGridView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.DirectionColEdit)).BeginInit();
      this.SuspendLayout();
      // 
      // SectionsLab
      // 
      this.SectionsLab.Location = new System.Drawing.Point(16, 16);
      this.SectionsLab.Name = "SectionsLab";
      this.SectionsLab.Size = new System.Drawing.Size(98, 13);
      this.SectionsLab.TabIndex = 38;
      this.SectionsLab.Text = "Sections burn order:";
      // 
      // BurnOrderGridCtrl
      // 
      this.BurnOrderGridCtrl.AllowDrop = true;
      this.BurnOrderGridCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.BurnOrderGridCtrl.Location = new System.Drawing.Point(16, 31);
      this.BurnOrderGridCtrl.MainView = this.BurnOrderGridView;
      this.BurnOrderGridCtrl.Name = "BurnOrderGridCtrl";
      this.BurnOrderGridCtrl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.DirectionColEdit});
      this.BurnOrderGridCtrl.Size = new System.Drawing.Size(569, 298);
      this.BurnOrderGridCtrl.TabIndex = 39;
      this.BurnOrderGridCtrl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.BurnOrderGridView});
      this.BurnOrderGridCtrl.DragDrop += new System.Windows.Forms.DragEventHandler(this.BurnOrderGridCtrl_DragDrop);
      this.BurnOrderGridCtrl.DragOver += new System.Windows.Forms.DragEventHandler(this.BurnOrderGridCtrl_DragOver);
      // 
      // BurnOrderGridView
      // 
      this.BurnOrderGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colSectionName,
            this.colDirection});
      this.BurnOrderGridView.GridControl = this.BurnOrderGridCtrl;
      this.BurnOrderGridView.Name = "BurnOrderGridView";
      this.BurnOrderGridView.OptionsBehavior.Editable = false;
      this.BurnOrderGridView.OptionsCustomization.AllowFilter = false;
      this.BurnOrderGridView.OptionsCustomization.AllowGroup = false;
      this.BurnOrderGridView.OptionsCustomization.AllowQuickHideColumns = false;
      this.BurnOrderGridView.OptionsCustomization.AllowSort = false;
      this.BurnOrderGridView.OptionsFilter.AllowColumnMRUFilterList = false;
      this.BurnOrderGridView.OptionsFilter.AllowFilterEditor = false;
      this.BurnOrderGridView.OptionsFilter.AllowFilterIncrementalSearch = false;
      this.BurnOrderGridView.OptionsFilter.AllowMRUFilterList = false;
      this.BurnOrderGridView.OptionsFilter.AllowMultiSelectInCheckedFilterPopup = false;
      this.BurnOrderGridView.OptionsFilter.FilterEditorUseMenuForOperandsAndOperators = false;
      this.BurnOrderGridView.OptionsFilter.ShowAllTableValuesInCheckedFilterPopup = false;
      this.BurnOrderGridView.OptionsFind.AllowFindPanel = false;
      this.BurnOrderGridView.OptionsFind.HighlightFindResults = false;
      this.BurnOrderGridView.OptionsFind.ShowCloseButton = false;
      this.BurnOrderGridView.OptionsMenu.EnableColumnMenu = false;
      this.BurnOrderGridView.OptionsMenu.EnableFooterMenu = false;
      this.BurnOrderGridView.OptionsMenu.EnableGroupPanelMenu = false;
      this.BurnOrderGridView.OptionsMenu.ShowAutoFilterRowItem = false;
      this.BurnOrderGridView.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
      this.BurnOrderGridView.OptionsMenu.ShowGroupSortSummaryItems = false;
      this.BurnOrderGridView.OptionsMenu.ShowSplitItem = false;
      this.BurnOrderGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.BurnOrderGridView.OptionsView.ShowDetailButtons = false;
      this.BurnOrderGridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
      this.BurnOrderGridView.OptionsView.ShowGroupExpandCollapseButtons = false;
      this.BurnOrderGridView.OptionsView.ShowGroupPanel = false;
      this.BurnOrderGridView.OptionsView.ShowIndicator = false;
      this.BurnOrderGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.BurnOrderGridView_FocusedRowChanged);
      this.BurnOrderGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BurnOrderGridView_MouseDown);
      this.BurnOrderGridView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BurnOrderGridView_MouseUp);
      this.BurnOrderGridView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BurnOrderGridView_MouseMove);
      // 
      // colSectionName
      // 
      this.colSectionName.Caption = "Section";
      this.colSectionName.FieldName = "Label";
      this.colSectionName.Name = "colSectionName";
      this.colSectionName.Visible = true;
      this.colSectionName.VisibleIndex = 0;
      // 
      // colDirection
      // 
      this.colDirection.Caption = "Direction";
      this.colDirection.ColumnEdit = this.DirectionColEdit;
      this.colDirection.FieldName = "Direction";
      this.colDirection.Name = "colDirection";
      this.colDirection.OptionsColumn.FixedWidth = true;
      this.colDirection.Visible = true;
      this.colDirection.VisibleIndex = 1;
      // 
      // DirectionColEdit
      // 
      this.DirectionColEdit.AutoHeight = false;
      this.DirectionColEdit.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.DirectionColEdit.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
      this.DirectionColEdit.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Clockwise direction", -1, 1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Invalid section definition", 0, 0),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Counterclockwise direction", 1, 2)});
      this.DirectionColEdit.LargeImages = this.DirectionImgList;
      this.DirectionColEdit.Name = "DirectionColEdit";
      this.DirectionColEdit.SmallImages = this.DirectionImgList;
      // 
      // DirectionImgList
      // 
      this.DirectionImgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DirectionImgList.ImageStream")));
      this.DirectionImgList.TransparentColor = System.Drawing.Color.Transparent;
      this.DirectionImgList.Images.SetKeyName(0, "RotInvalid_20x20.png");
      this.DirectionImgList.Images.SetKeyName(1, "RotMinus_20x20.png");
      this.DirectionImgList.Images.SetKeyName(2, "RotPlus_20x20.png");
      // 
      // BurnOrderForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(605, 347);
      this.Controls.Add(this.BurnOrderGridCtrl);
      this.Controls.Add(this.SectionsLab);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.Name = "BurnOrderForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Burn order";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BurnOrderForm_FormClosed);
      this.Load += new System.EventHandler(this.BurnOrderForm_Load);
      ((System.ComponentModel.ISupportInitialize)(this.BurnOrderGridCtrl)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.BurnOrderGridView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.DirectionColEdit)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private DevExpress.XtraEditors.LabelControl SectionsLab;
    private DevExpress.XtraGrid.GridControl BurnOrderGridCtrl;
    private DevExpress.XtraGrid.Views.Grid.GridView BurnOrderGridView;
    private DevExpress.XtraGrid.Columns.GridColumn colSectionName;
    private DevExpress.XtraGrid.Columns.GridColumn colDirection;
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox DirectionColEdit;
    private System.Windows.Forms.ImageList DirectionImgList;
  }
}
