namespace OBNELIO
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PictureBox pbPreview;
        private GroupBox gbParametry;
        private Label labelRozmerX;
        private TextBox tbStitekY;
        private TextBox tbStitekX;

        private GroupBox gbUdaje;

        private CheckBox cbPoznamka;
        private CheckBox cbKusy;
        private CheckBox cbHmotnost;
        private CheckBox cbRozmer;
        private CheckBox cbSestava;
        private CheckBox cbNazev;
        private Button btnTisk;
        private Label labelPocetX;
        private Label labelPocet;
        private Label labelRozmer;
        private CheckBox cbJakost;
        private CheckBox cbSila;
        private GroupBox gbNahled;
        private NumericUpDown numY;
        private NumericUpDown numX;
        private Button btnZavrit;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.PrintDialog printDialog1;
        private CheckBox cbZapati;
        private TextBox tbZapati;
        private RadioButton rbNic;
        private RadioButton rbQR;
        private RadioButton rbNahled;
        private GroupBox gbNastaveni;
        private RadioButton rbVsechny;
        private RadioButton rbJeden;
        private RadioButton rbQRall;
        private RadioButton rbQRnahled;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            pbPreview = new PictureBox();
            gbParametry = new GroupBox();
            numY = new NumericUpDown();
            numX = new NumericUpDown();
            labelPocetX = new Label();
            labelPocet = new Label();
            labelRozmer = new Label();
            labelRozmerX = new Label();
            tbStitekY = new TextBox();
            tbStitekX = new TextBox();
            gbUdaje = new GroupBox();
            rbQRnahled = new RadioButton();
            rbQRall = new RadioButton();
            rbNic = new RadioButton();
            cbJakost = new CheckBox();
            cbSila = new CheckBox();
            rbQR = new RadioButton();
            cbPoznamka = new CheckBox();
            cbKusy = new CheckBox();
            rbNahled = new RadioButton();
            cbHmotnost = new CheckBox();
            cbRozmer = new CheckBox();
            cbSestava = new CheckBox();
            cbNazev = new CheckBox();
            btnTisk = new Button();
            gbNahled = new GroupBox();
            btnZavrit = new Button();
            printDocument1 = new System.Drawing.Printing.PrintDocument();
            printDialog1 = new System.Windows.Forms.PrintDialog();
            cbZapati = new CheckBox();
            tbZapati = new TextBox();
            gbNastaveni = new GroupBox();
            rbJeden = new RadioButton();
            rbVsechny = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)pbPreview).BeginInit();
            gbParametry.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numY).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numX).BeginInit();
            gbUdaje.SuspendLayout();
            gbNahled.SuspendLayout();
            gbNastaveni.SuspendLayout();
            SuspendLayout();
            // 
            // pbPreview
            // 
            pbPreview.Location = new Point(6, 34);
            pbPreview.Name = "pbPreview";
            pbPreview.Size = new Size(723, 487);
            pbPreview.SizeMode = PictureBoxSizeMode.Zoom;
            pbPreview.TabIndex = 0;
            pbPreview.TabStop = false;
            // 
            // gbParametry
            // 
            gbParametry.Controls.Add(numY);
            gbParametry.Controls.Add(numX);
            gbParametry.Controls.Add(labelPocetX);
            gbParametry.Controls.Add(labelPocet);
            gbParametry.Controls.Add(labelRozmer);
            gbParametry.Controls.Add(labelRozmerX);
            gbParametry.Controls.Add(tbStitekY);
            gbParametry.Controls.Add(tbStitekX);
            gbParametry.Location = new Point(12, 12);
            gbParametry.Name = "gbParametry";
            gbParametry.Size = new Size(309, 208);
            gbParametry.TabIndex = 0;
            gbParametry.TabStop = false;
            gbParametry.Text = "Parametry štítků";
            // 
            // numY
            // 
            numY.Location = new Point(125, 160);
            numY.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
            numY.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numY.Name = "numY";
            numY.Size = new Size(77, 31);
            numY.TabIndex = 3;
            numY.Value = new decimal(new int[] { 4, 0, 0, 0 });
            numY.ValueChanged += numY_ValueChanged;
            // 
            // numX
            // 
            numX.Location = new Point(16, 160);
            numX.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            numX.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numX.Name = "numX";
            numX.Size = new Size(77, 31);
            numX.TabIndex = 2;
            numX.Value = new decimal(new int[] { 2, 0, 0, 0 });
            numX.ValueChanged += numX_ValueChanged;
            // 
            // labelPocetX
            // 
            labelPocetX.AutoSize = true;
            labelPocetX.Location = new Point(100, 162);
            labelPocetX.Name = "labelPocetX";
            labelPocetX.Size = new Size(20, 25);
            labelPocetX.TabIndex = 11;
            labelPocetX.Text = "x";
            // 
            // labelPocet
            // 
            labelPocet.AutoSize = true;
            labelPocet.Location = new Point(15, 123);
            labelPocet.Name = "labelPocet";
            labelPocet.Size = new Size(200, 25);
            labelPocet.TabIndex = 8;
            labelPocet.Text = "Počet na stránku (Š x V):";
            // 
            // labelRozmer
            // 
            labelRozmer.AutoSize = true;
            labelRozmer.Location = new Point(15, 39);
            labelRozmer.Name = "labelRozmer";
            labelRozmer.Size = new Size(123, 25);
            labelRozmer.TabIndex = 7;
            labelRozmer.Text = "Rozměr [mm]:";
            // 
            // labelRozmerX
            // 
            labelRozmerX.AutoSize = true;
            labelRozmerX.Location = new Point(100, 80);
            labelRozmerX.Name = "labelRozmerX";
            labelRozmerX.Size = new Size(20, 25);
            labelRozmerX.TabIndex = 3;
            labelRozmerX.Text = "x";
            // 
            // tbStitekY
            // 
            tbStitekY.Location = new Point(125, 77);
            tbStitekY.Name = "tbStitekY";
            tbStitekY.Size = new Size(77, 31);
            tbStitekY.TabIndex = 1;
            tbStitekY.Text = "74";
            tbStitekY.TextChanged += tbStitekY_TextChanged;
            // 
            // tbStitekX
            // 
            tbStitekX.Location = new Point(16, 77);
            tbStitekX.Name = "tbStitekX";
            tbStitekX.Size = new Size(77, 31);
            tbStitekX.TabIndex = 0;
            tbStitekX.Text = "105";
            tbStitekX.TextChanged += tbStitekX_TextChanged;
            // 
            // gbUdaje
            // 
            gbUdaje.Controls.Add(rbQRnahled);
            gbUdaje.Controls.Add(rbQRall);
            gbUdaje.Controls.Add(rbNic);
            gbUdaje.Controls.Add(cbJakost);
            gbUdaje.Controls.Add(cbSila);
            gbUdaje.Controls.Add(rbQR);
            gbUdaje.Controls.Add(cbPoznamka);
            gbUdaje.Controls.Add(cbKusy);
            gbUdaje.Controls.Add(rbNahled);
            gbUdaje.Controls.Add(cbHmotnost);
            gbUdaje.Controls.Add(cbRozmer);
            gbUdaje.Controls.Add(cbSestava);
            gbUdaje.Controls.Add(cbNazev);
            gbUdaje.Location = new Point(12, 226);
            gbUdaje.Name = "gbUdaje";
            gbUdaje.Size = new Size(309, 519);
            gbUdaje.TabIndex = 1;
            gbUdaje.TabStop = false;
            gbUdaje.Text = "Zobrazované údaje";
            // 
            // rbQRnahled
            // 
            rbQRnahled.AutoSize = true;
            rbQRnahled.Location = new Point(16, 436);
            rbQRnahled.Name = "rbQRnahled";
            rbQRnahled.Size = new Size(189, 29);
            rbQRnahled.TabIndex = 12;
            rbQRnahled.Text = "Pouze QR + náhled";
            rbQRnahled.UseVisualStyleBackColor = true;
            rbQRnahled.CheckedChanged += rbQRnahled_CheckedChanged;
            // 
            // rbQRall
            // 
            rbQRall.AutoSize = true;
            rbQRall.Location = new Point(16, 401);
            rbQRall.Name = "rbQRall";
            rbQRall.Size = new Size(214, 29);
            rbQRall.TabIndex = 10;
            rbQRall.Text = "QR kód se všemi údaji";
            rbQRall.UseVisualStyleBackColor = true;
            rbQRall.CheckedChanged += rbQRall_CheckedChanged;
            // 
            // rbNic
            // 
            rbNic.AutoSize = true;
            rbNic.Checked = true;
            rbNic.Location = new Point(16, 471);
            rbNic.Name = "rbNic";
            rbNic.Size = new Size(195, 29);
            rbNic.TabIndex = 11;
            rbNic.TabStop = true;
            rbNic.Text = "Pouze textové údaje";
            rbNic.UseVisualStyleBackColor = true;
            rbNic.CheckedChanged += rbNic_CheckedChanged;
            // 
            // cbJakost
            // 
            cbJakost.AutoSize = true;
            cbJakost.Checked = true;
            cbJakost.CheckState = CheckState.Checked;
            cbJakost.Location = new Point(16, 144);
            cbJakost.Name = "cbJakost";
            cbJakost.Size = new Size(165, 29);
            cbJakost.TabIndex = 3;
            cbJakost.Text = "Jakost materiálu";
            cbJakost.UseVisualStyleBackColor = true;
            cbJakost.CheckedChanged += cbJakost_CheckedChanged;
            // 
            // cbSila
            // 
            cbSila.AutoSize = true;
            cbSila.Checked = true;
            cbSila.CheckState = CheckState.Checked;
            cbSila.Location = new Point(16, 109);
            cbSila.Name = "cbSila";
            cbSila.Size = new Size(143, 29);
            cbSila.TabIndex = 2;
            cbSila.Text = "Síla materiálu";
            cbSila.UseVisualStyleBackColor = true;
            cbSila.CheckedChanged += cbSila_CheckedChanged;
            // 
            // rbQR
            // 
            rbQR.AutoSize = true;
            rbQR.Location = new Point(16, 366);
            rbQR.Name = "rbQR";
            rbQR.Size = new Size(241, 29);
            rbQR.TabIndex = 9;
            rbQR.Text = "QR kód s tisknutými údaji";
            rbQR.UseVisualStyleBackColor = true;
            rbQR.CheckedChanged += rbQR_CheckedChanged;
            // 
            // cbPoznamka
            // 
            cbPoznamka.AutoSize = true;
            cbPoznamka.Checked = true;
            cbPoznamka.CheckState = CheckState.Checked;
            cbPoznamka.Location = new Point(16, 284);
            cbPoznamka.Name = "cbPoznamka";
            cbPoznamka.Size = new Size(119, 29);
            cbPoznamka.TabIndex = 7;
            cbPoznamka.Text = "Poznámka";
            cbPoznamka.UseVisualStyleBackColor = true;
            cbPoznamka.CheckedChanged += cbPoznamka_CheckedChanged;
            // 
            // cbKusy
            // 
            cbKusy.AutoSize = true;
            cbKusy.Checked = true;
            cbKusy.CheckState = CheckState.Checked;
            cbKusy.Location = new Point(16, 249);
            cbKusy.Name = "cbKusy";
            cbKusy.Size = new Size(210, 29);
            cbKusy.TabIndex = 6;
            cbKusy.Text = "Počet kusů na sestavě";
            cbKusy.UseVisualStyleBackColor = true;
            cbKusy.CheckedChanged += cbKusy_CheckedChanged;
            // 
            // rbNahled
            // 
            rbNahled.AutoSize = true;
            rbNahled.Location = new Point(16, 331);
            rbNahled.Name = "rbNahled";
            rbNahled.Size = new Size(158, 29);
            rbNahled.TabIndex = 8;
            rbNahled.Text = "Náhled výkresu";
            rbNahled.UseVisualStyleBackColor = true;
            rbNahled.CheckedChanged += rbNahled_CheckedChanged;
            // 
            // cbHmotnost
            // 
            cbHmotnost.AutoSize = true;
            cbHmotnost.Checked = true;
            cbHmotnost.CheckState = CheckState.Checked;
            cbHmotnost.Location = new Point(16, 214);
            cbHmotnost.Name = "cbHmotnost";
            cbHmotnost.Size = new Size(153, 29);
            cbHmotnost.TabIndex = 5;
            cbHmotnost.Text = "Hmotnost dílu";
            cbHmotnost.UseVisualStyleBackColor = true;
            cbHmotnost.CheckedChanged += cbHmotnost_CheckedChanged;
            // 
            // cbRozmer
            // 
            cbRozmer.AutoSize = true;
            cbRozmer.Checked = true;
            cbRozmer.CheckState = CheckState.Checked;
            cbRozmer.Location = new Point(16, 179);
            cbRozmer.Name = "cbRozmer";
            cbRozmer.Size = new Size(132, 29);
            cbRozmer.TabIndex = 4;
            cbRozmer.Text = "Rozměr dílu";
            cbRozmer.UseVisualStyleBackColor = true;
            cbRozmer.CheckedChanged += cbRozmer_CheckedChanged;
            // 
            // cbSestava
            // 
            cbSestava.AutoSize = true;
            cbSestava.Checked = true;
            cbSestava.CheckState = CheckState.Checked;
            cbSestava.Location = new Point(16, 74);
            cbSestava.Name = "cbSestava";
            cbSestava.Size = new Size(153, 29);
            cbSestava.TabIndex = 1;
            cbSestava.Text = "Jméno sestavy";
            cbSestava.UseVisualStyleBackColor = true;
            cbSestava.CheckedChanged += cbSestava_CheckedChanged;
            // 
            // cbNazev
            // 
            cbNazev.AutoSize = true;
            cbNazev.Checked = true;
            cbNazev.CheckState = CheckState.Checked;
            cbNazev.Enabled = false;
            cbNazev.Location = new Point(16, 39);
            cbNazev.Name = "cbNazev";
            cbNazev.Size = new Size(86, 29);
            cbNazev.TabIndex = 0;
            cbNazev.Text = "Název";
            cbNazev.UseVisualStyleBackColor = true;
            // 
            // btnTisk
            // 
            btnTisk.Location = new Point(934, 695);
            btnTisk.Name = "btnTisk";
            btnTisk.Size = new Size(128, 38);
            btnTisk.TabIndex = 6;
            btnTisk.Text = "Tisk";
            btnTisk.UseVisualStyleBackColor = true;
            btnTisk.Click += btnTisk_Click;
            // 
            // gbNahled
            // 
            gbNahled.Controls.Add(pbPreview);
            gbNahled.Location = new Point(327, 12);
            gbNahled.Name = "gbNahled";
            gbNahled.Size = new Size(735, 527);
            gbNahled.TabIndex = 7;
            gbNahled.TabStop = false;
            gbNahled.Text = "Náhled štítku";
            // 
            // btnZavrit
            // 
            btnZavrit.Location = new Point(934, 648);
            btnZavrit.Name = "btnZavrit";
            btnZavrit.Size = new Size(128, 38);
            btnZavrit.TabIndex = 5;
            btnZavrit.Text = "Zavřít";
            btnZavrit.UseVisualStyleBackColor = true;
            btnZavrit.Click += btnZavrit_Click;
            // 
            // printDocument1
            // 
            printDocument1.OriginAtMargins = true;
            // 
            // printDialog1
            // 
            printDialog1.Document = printDocument1;
            printDialog1.UseEXDialog = true;
            // 
            // cbZapati
            // 
            cbZapati.AutoSize = true;
            cbZapati.Location = new Point(892, 556);
            cbZapati.Name = "cbZapati";
            cbZapati.Size = new Size(87, 29);
            cbZapati.TabIndex = 2;
            cbZapati.Text = "Zápatí";
            cbZapati.UseVisualStyleBackColor = true;
            cbZapati.CheckedChanged += cbZapati_CheckedChanged;
            // 
            // tbZapati
            // 
            tbZapati.Enabled = false;
            tbZapati.Location = new Point(333, 555);
            tbZapati.Name = "tbZapati";
            tbZapati.Size = new Size(544, 31);
            tbZapati.TabIndex = 3;
            tbZapati.TextChanged += tbZapati_TextChanged;
            // 
            // gbNastaveni
            // 
            gbNastaveni.Controls.Add(rbJeden);
            gbNastaveni.Controls.Add(rbVsechny);
            gbNastaveni.Location = new Point(327, 629);
            gbNastaveni.Name = "gbNastaveni";
            gbNastaveni.Size = new Size(544, 116);
            gbNastaveni.TabIndex = 4;
            gbNastaveni.TabStop = false;
            gbNastaveni.Text = "Nastavení pro více kusů";
            // 
            // rbJeden
            // 
            rbJeden.AutoSize = true;
            rbJeden.Checked = true;
            rbJeden.Location = new Point(17, 71);
            rbJeden.Name = "rbJeden";
            rbJeden.Size = new Size(387, 29);
            rbJeden.TabIndex = 1;
            rbJeden.TabStop = true;
            rbJeden.Text = "Tisknout pouze jeden štítek pro všechny díly";
            rbJeden.UseVisualStyleBackColor = true;
            // 
            // rbVsechny
            // 
            rbVsechny.AutoSize = true;
            rbVsechny.Location = new Point(17, 36);
            rbVsechny.Name = "rbVsechny";
            rbVsechny.Size = new Size(356, 29);
            rbVsechny.TabIndex = 0;
            rbVsechny.Text = "Tisknout samostatný štítek pro každý díl";
            rbVsechny.UseVisualStyleBackColor = true;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(10F, 25F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1084, 757);
            Controls.Add(gbNastaveni);
            Controls.Add(tbZapati);
            Controls.Add(cbZapati);
            Controls.Add(btnZavrit);
            Controls.Add(gbNahled);
            Controls.Add(btnTisk);
            Controls.Add(gbUdaje);
            Controls.Add(gbParametry);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form1";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "WR Label creator";
            FormClosing += Form1_FormClosing;
            Load += Form1_Load;
            ((System.ComponentModel.ISupportInitialize)pbPreview).EndInit();
            gbParametry.ResumeLayout(false);
            gbParametry.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numY).EndInit();
            ((System.ComponentModel.ISupportInitialize)numX).EndInit();
            gbUdaje.ResumeLayout(false);
            gbUdaje.PerformLayout();
            gbNahled.ResumeLayout(false);
            gbNastaveni.ResumeLayout(false);
            gbNastaveni.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
