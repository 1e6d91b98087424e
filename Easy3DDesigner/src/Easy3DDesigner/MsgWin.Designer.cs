namespace Easy3DDesigner
{
    partial class MsgWin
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgWin));
            this.MsgLab = new DevExpress.XtraEditors.LabelControl();
            this.MsgCaptionLab = new DevExpress.XtraEditors.LabelControl();
            this.DetailsLab = new DevExpress.XtraEditors.LabelControl();
            this.DetailsMemo = new DevExpress.XtraEditors.MemoEdit();
            this.OKBtn = new DevExpress.XtraEditors.SimpleButton();
            this.CancelBtn = new DevExpress.XtraEditors.SimpleButton();
            this.DetailsBtn = new DevExpress.XtraEditors.SimpleButton();
            this.NoBtn = new DevExpress.XtraEditors.SimpleButton();
            this.YesBtn = new DevExpress.XtraEditors.SimpleButton();
            this.IconPan = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.DetailsMemo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.IconPan)).BeginInit();
            this.SuspendLayout();
            // 
            // MsgLab
            // 
            this.MsgLab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MsgLab.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.MsgLab.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.MsgLab.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.MsgLab.Location = new System.Drawing.Point(100, 48);
            this.MsgLab.Name = "MsgLab";
            this.MsgLab.Size = new System.Drawing.Size(428, 92);
            this.MsgLab.TabIndex = 18;
            this.MsgLab.Text = "Stejná oblast databáze do které se snažíte zapisovat";
            // 
            // MsgCaptionLab
            // 
            this.MsgCaptionLab.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.MsgCaptionLab.Location = new System.Drawing.Point(100, 20);
            this.MsgCaptionLab.Name = "MsgCaptionLab";
            this.MsgCaptionLab.Size = new System.Drawing.Size(118, 13);
            this.MsgCaptionLab.TabIndex = 20;
            this.MsgCaptionLab.Text = "Operace se nezdařila";
            // 
            // DetailsLab
            // 
            this.DetailsLab.Location = new System.Drawing.Point(12, 151);
            this.DetailsLab.Name = "DetailsLab";
            this.DetailsLab.Size = new System.Drawing.Size(81, 13);
            this.DetailsLab.TabIndex = 38;
            this.DetailsLab.Text = "Hlášení systému:";
            // 
            // DetailsMemo
            // 
            this.DetailsMemo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DetailsMemo.Location = new System.Drawing.Point(12, 166);
            this.DetailsMemo.Name = "DetailsMemo";
            this.DetailsMemo.Properties.ReadOnly = true;
            this.DetailsMemo.Size = new System.Drawing.Size(516, 151);
            this.DetailsMemo.TabIndex = 4;
            // 
            // OKBtn
            // 
            this.OKBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKBtn.Image = ((System.Drawing.Image)(resources.GetObject("OKBtn.Image")));
            this.OKBtn.Location = new System.Drawing.Point(453, 333);
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.Size = new System.Drawing.Size(75, 23);
            this.OKBtn.TabIndex = 2;
            this.OKBtn.Text = "OK";
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Image = ((System.Drawing.Image)(resources.GetObject("CancelBtn.Image")));
            this.CancelBtn.Location = new System.Drawing.Point(366, 333);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 3;
            this.CancelBtn.Text = "Storno";
            this.CancelBtn.Visible = false;
            // 
            // DetailsBtn
            // 
            this.DetailsBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DetailsBtn.Image = global::Easy3DDesigner.Properties.Resources.DoubleArrowDownBlue_16x16;
            this.DetailsBtn.Location = new System.Drawing.Point(12, 333);
            this.DetailsBtn.Name = "DetailsBtn";
            this.DetailsBtn.Size = new System.Drawing.Size(75, 23);
            this.DetailsBtn.TabIndex = 5;
            this.DetailsBtn.Text = "Detaily";
            this.DetailsBtn.Click += new System.EventHandler(this.DetailsBtn_Click);
            // 
            // NoBtn
            // 
            this.NoBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.NoBtn.DialogResult = System.Windows.Forms.DialogResult.No;
            this.NoBtn.Image = ((System.Drawing.Image)(resources.GetObject("NoBtn.Image")));
            this.NoBtn.Location = new System.Drawing.Point(275, 333);
            this.NoBtn.Name = "NoBtn";
            this.NoBtn.Size = new System.Drawing.Size(75, 23);
            this.NoBtn.TabIndex = 1;
            this.NoBtn.Text = "Ne";
            this.NoBtn.Visible = false;
            // 
            // YesBtn
            // 
            this.YesBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.YesBtn.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.YesBtn.Image = ((System.Drawing.Image)(resources.GetObject("YesBtn.Image")));
            this.YesBtn.Location = new System.Drawing.Point(185, 333);
            this.YesBtn.Name = "YesBtn";
            this.YesBtn.Size = new System.Drawing.Size(75, 23);
            this.YesBtn.TabIndex = 0;
            this.YesBtn.Text = "Ano";
            this.YesBtn.Visible = false;
            // 
            // IconPan
            // 
            this.IconPan.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.IconPan.ContentImage = global::Easy3DDesigner.Properties.Resources.Error_Generic_64x64;
            this.IconPan.Location = new System.Drawing.Point(12, 12);
            this.IconPan.Name = "IconPan";
            this.IconPan.Size = new System.Drawing.Size(71, 76);
            this.IconPan.TabIndex = 19;
            // 
            // MsgWin
            // 
            this.AcceptButton = this.OKBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(540, 368);
            this.Controls.Add(this.DetailsMemo);
            this.Controls.Add(this.DetailsLab);
            this.Controls.Add(this.DetailsBtn);
            this.Controls.Add(this.NoBtn);
            this.Controls.Add(this.YesBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.MsgCaptionLab);
            this.Controls.Add(this.IconPan);
            this.Controls.Add(this.MsgLab);
            this.Controls.Add(this.OKBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsgWin";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Chyba přístupu k databázi";
            ((System.ComponentModel.ISupportInitialize)(this.DetailsMemo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IconPan)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.SimpleButton OKBtn;
        private DevExpress.XtraEditors.LabelControl MsgLab;
        private DevExpress.XtraEditors.LabelControl MsgCaptionLab;
        private DevExpress.XtraEditors.SimpleButton CancelBtn;
        private DevExpress.XtraEditors.SimpleButton NoBtn;
        private DevExpress.XtraEditors.SimpleButton YesBtn;
        private DevExpress.XtraEditors.SimpleButton DetailsBtn;
        private DevExpress.XtraEditors.LabelControl DetailsLab;
        private DevExpress.XtraEditors.MemoEdit DetailsMemo;
        public DevExpress.XtraEditors.PanelControl IconPan;
    }
}
