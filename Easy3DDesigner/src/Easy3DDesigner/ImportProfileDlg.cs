/*
 * A modal dialog asks the user whether an imported 2D profile goes on the top or bottom layer. The
 * caller runs PresetLayer before showing it and reads SelectedLayer after OK, which carries
 * DialogResult.OK, closes it.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Easy3DDesigner
{
	public class ImportProfileDlg : DevExpress.XtraEditors.XtraForm
	{
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton CancelBtn;
        private DevExpress.XtraEditors.LabelControl MsgCaptionLab;
        public DevExpress.XtraEditors.PanelControl IconPan;
        private DevExpress.XtraEditors.SimpleButton OKBtn;
        private DevExpress.XtraEditors.CheckEdit TopRBtn;
  		private DevExpress.XtraEditors.CheckEdit BottomRBtn;
        private DevExpress.XtraEditors.LabelControl MsgLab;

		public ImportProfileDlg()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Labels each choice as empty or holding data, then preselects: top if top is empty, else
		/// bottom if bottom is empty, else top. Both editors share RadioGroupIndex 1, so checking
		/// one clears the other.
		/// </summary>
		public void PresetLayer(bool bTopLayerEmpty, bool bBotLayerEmpty)
		{
            if (bTopLayerEmpty)
            {
                this.TopRBtn.Text = "Top layer (empty layer)";
            }
            else
            {
                this.TopRBtn.Text = "Top layer (layer contains data)";
            }
            if (bBotLayerEmpty)
            {
                this.BottomRBtn.Text = "Bottom layer (empty layer)";
            }
            else
            {
                this.BottomRBtn.Text = "Bottom layer (layer contains data)";
            }

            if (bTopLayerEmpty) this.TopRBtn.Checked = true;
            else if (bBotLayerEmpty) this.BottomRBtn.Checked = true;
            else this.TopRBtn.Checked = true;
		}
				

		/// <summary>
		/// Returns 2 when bottom is checked and 1 in every other case.
		/// </summary>
		public int SelectedLayer
		{
			get
			{
                if (this.BottomRBtn.Checked) return 2;
                else return 1;
			}
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportProfileDlg));
            this.MsgCaptionLab = new DevExpress.XtraEditors.LabelControl();
            this.IconPan = new DevExpress.XtraEditors.PanelControl();
            this.TopRBtn = new DevExpress.XtraEditors.CheckEdit();
            this.BottomRBtn = new DevExpress.XtraEditors.CheckEdit();
            this.MsgLab = new DevExpress.XtraEditors.LabelControl();
            this.OKBtn = new DevExpress.XtraEditors.SimpleButton();
            this.CancelBtn = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.IconPan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TopRBtn.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BottomRBtn.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // MsgCaptionLab
            // 
            this.MsgCaptionLab.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.MsgCaptionLab.Location = new System.Drawing.Point(100, 20);
            this.MsgCaptionLab.Name = "MsgCaptionLab";
            this.MsgCaptionLab.Size = new System.Drawing.Size(69, 13);
            this.MsgCaptionLab.TabIndex = 24;
            this.MsgCaptionLab.Text = "Place profile";
            // 
            // IconPan
            // 
            this.IconPan.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.IconPan.Location = new System.Drawing.Point(12, 12);
            this.IconPan.Name = "IconPan";
            this.IconPan.Size = new System.Drawing.Size(71, 76);
            this.IconPan.TabIndex = 23;
            // 
            // TopRBtn
            // 
            this.TopRBtn.EditValue = true;
            this.TopRBtn.Location = new System.Drawing.Point(98, 94);
            this.TopRBtn.Name = "TopRBtn";
            this.TopRBtn.Properties.Caption = "Top layer";
            this.TopRBtn.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.TopRBtn.Properties.RadioGroupIndex = 1;
            this.TopRBtn.Size = new System.Drawing.Size(282, 19);
            this.TopRBtn.TabIndex = 25;
            // 
            // BottomRBtn
            // 
            this.BottomRBtn.Location = new System.Drawing.Point(98, 119);
            this.BottomRBtn.Name = "BottomRBtn";
            this.BottomRBtn.Properties.Caption = "Bottom layer";
            this.BottomRBtn.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.BottomRBtn.Properties.RadioGroupIndex = 1;
            this.BottomRBtn.Size = new System.Drawing.Size(282, 19);
            this.BottomRBtn.TabIndex = 25;
            this.BottomRBtn.TabStop = false;
            // 
            // MsgLab
            // 
            this.MsgLab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MsgLab.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.MsgLab.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.MsgLab.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.MsgLab.Location = new System.Drawing.Point(100, 39);
            this.MsgLab.Name = "MsgLab";
            this.MsgLab.Size = new System.Drawing.Size(252, 49);
            this.MsgLab.TabIndex = 26;
            this.MsgLab.Text = "Please select layer that will accomodate the newly imported 2D profile:";
            // 
            // OKBtn
            // 
            this.OKBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKBtn.Image = ((System.Drawing.Image)(resources.GetObject("OKBtn.Image")));
            this.OKBtn.Location = new System.Drawing.Point(307, 179);
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.Size = new System.Drawing.Size(75, 23);
            this.OKBtn.TabIndex = 21;
            this.OKBtn.Text = "OK";
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Image = ((System.Drawing.Image)(resources.GetObject("CancelBtn.Image")));
            this.CancelBtn.Location = new System.Drawing.Point(220, 179);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 22;
            this.CancelBtn.Text = "Storno";
            // 
            // ImportProfileDlg
            // 
            this.AcceptButton = this.OKBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(394, 214);
            this.Controls.Add(this.MsgLab);
            this.Controls.Add(this.BottomRBtn);
            this.Controls.Add(this.TopRBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.MsgCaptionLab);
            this.Controls.Add(this.IconPan);
            this.Controls.Add(this.OKBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ImportProfileDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import profile...";
            ((System.ComponentModel.ISupportInitialize)(this.IconPan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TopRBtn.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BottomRBtn.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

  	}
}
