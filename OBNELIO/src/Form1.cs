/*
 * Reads parts from a '§'-separated text file into memory and draws one label bitmap per part. Each
 * label shows the checked details and the chosen QR or thumbnail mode, and the first part's label
 * is a live preview that every option handler redraws. Printing draws the labels again, repeats or
 * pads them, tiles them into page bitmaps of numX columns by numY rows, and sends one page per
 * PrintPage event. Millimetre sizes become pixels through the screen DPI that VytvorStitek stores
 * in a field, so page assembly relies on at least one label having been drawn first. The
 * command-line language code picks the thread culture and the file encoding, and all options are
 * loaded from config.xml at start and saved to it on close.
 */
using QRCoder;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using System.Xml.Linq;

namespace OBNELIO
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Parts parsed in Form1_Load; the list is filled once and only read afterwards.
        /// </summary>
        private List<Polozka> seznamPolozek = new List<Polozka>();
        /// <summary>
        /// Label bitmaps in print order, rebuilt on every print; in per-piece mode the same Bitmap
        /// instance appears once per piece, followed by blank padding labels.
        /// </summary>
        private List<Bitmap> seznamStitku = new List<Bitmap>();
        /// <summary>
        /// Finished page bitmaps, consumed in order by PrintDocument_PrintPage.
        /// </summary>
        private List<Bitmap> seznamStranek = new List<Bitmap>();
        /// <summary>
        /// Language code with one leading dash removed, e.g. "-de" becomes "de"; it selects both
        /// the culture and the encoding of the parts file.
        /// </summary>
        private string parametr;
        /// <summary>
        /// Horizontal screen DPI, set only by VytvorStitek; PripravitStitky reads it for blank
        /// padding labels after drawing the real labels, so it is set by then.
        /// </summary>
        private float dpi;
        /// <summary>
        /// Index of the next page to print; it must be 0 when printing starts and is reset after
        /// each print dialog.
        /// </summary>
        private int currentPageIndex = 0;
        /// <summary>
        /// Localization runs before Load, so settings and preview are built under the chosen
        /// culture; p must not be null because StartsWith is called on it.
        /// </summary>
        public Form1(string p)
        {
            InitializeComponent();
            parametr = p;
            if (parametr.StartsWith("-")) parametr = parametr.Substring("-".Length);
            NacistLokalizaci(parametr);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Settings are applied before the parts file is read, so the CheckedChanged and
            // TextChanged handlers fired by NacistNastaveni find an empty list and skip the
            // preview; one preview is drawn at the end instead.
            NacistNastaveni();
            string soubor = "galnonix_label.txt";
            try
            {
                // Code page encodings such as Windows-1250 and Windows-1251 are not available in
                // .NET until this provider is registered.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                Encoding enc = Encoding.GetEncoding("Windows-1250");
                // Russian and Bulgarian files are read as Windows-1251, every other language as
                // Windows-1250.
                if (parametr == "ru" || parametr == "bg" || parametr == "-ru" || parametr == "-bg")
                    enc = Encoding.GetEncoding("Windows-1251");
                using (StreamReader sr = new(soubor, enc))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Each line needs at least nine '§'-separated fields in the order below; a
                        // shorter line, including an empty one, throws and ends reading, keeping
                        // the parts already added.
                        string[] radek = line.Split('§');

                        // Zpracování dat ze souboru
                        Polozka polozka = new Polozka();
                        polozka.Nazev = radek[0];
                        polozka.Sestava = radek[1];
                        polozka.Sila = radek[2];
                        polozka.Jakost = radek[3];
                        polozka.Delka = radek[4];
                        polozka.Sirka = radek[5];
                        polozka.Hmotnost = radek[6];
                        polozka.Kusy = radek[7];
                        polozka.Poznamka = radek[8];
                        seznamPolozek.Add(polozka);
                    }
                }
            }
            catch (Exception ex)
            {
                // After a read error the parts read so far stay in the list and the preview below
                // is still attempted.
                MessageBox.Show("Chyba při čtení souboru: " + ex.Message);
            }
            GenerovatNahled();
        }

        /// <summary>
        /// Only the first part is previewed; with no parts the picture box keeps its previous
        /// image.
        /// </summary>
        private void GenerovatNahled()
        {
            if (seznamPolozek.Count > 0)
            {
                // The previous preview is disposed once the new one is shown.
                using (pbPreview.Image) pbPreview.Image = VytvorStitek(seznamPolozek[0]);
            }
        }

        /// <summary>
        /// Every keystroke redraws the preview; a partial or non-numeric size gives a 1x1 image.
        /// </summary>
        private void tbStitekX_TextChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void tbStitekY_TextChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        /// <summary>
        /// Labels and pages are rebuilt before each print so the current options apply; a size or
        /// piece count that is no number ends the print with a message before the dialog.
        /// </summary>
        private void btnTisk_Click(object sender, EventArgs e)
        {
            try { PripravitStitky(); }
            catch (FormatException ex) { MessageBox.Show("Tisk se nezdařil: " + ex.Message); return; }
            TisknoutStranky();
        }

        /// <summary>
        /// Builds the label list, then the padding, then the page bitmaps. With no parts loaded
        /// nothing is built, seznamStranek stays empty and no page is drawn.
        /// </summary>
        private void PripravitStitky()
        {
            seznamStitku.Clear();
            seznamStranek.Clear();
            if (seznamPolozek.Count > 0)
            {
                foreach (Polozka _polozka in seznamPolozek)
                {
                    Bitmap _stitek = VytvorStitek(_polozka);
                    // Per-piece mode repeats each label Kusy times, so Kusy must parse as an
                    // integer and a Kusy of 0 adds no label; single mode adds one label per part.
                    if (rbVsechny.Checked)
                    {
                        int pocetKusu = Convert.ToInt32(_polozka.Kusy);
                        for (int i = 0; i < pocetKusu; i++)
                        {
                            seznamStitku.Add(_stitek);
                        }
                    }
                    else if (rbJeden.Checked)
                    {
                        seznamStitku.Add(_stitek);
                    }
                }
                int numberOfLabelsInRow = (int)numX.Value;
                int numberOfRows = (int)numY.Value;
                int maxPocetStitkuNaStrance = numberOfRows * numberOfLabelsInRow;
                int numStitku = seznamStitku.Count;
                // Pads the last page with blanks to a full grid. Example: 2 columns x 4 rows = 8
                // per page; 13 labels leave 13 % 8 = 5, so 3 blanks are added, giving 16 labels on
                // two pages.
                int addLabels = maxPocetStitkuNaStrance - (numStitku % maxPocetStitkuNaStrance);
                // Without this check a full last page (remainder 0) would get a whole extra page
                // of blanks.
                if (numStitku % maxPocetStitkuNaStrance == 0) addLabels = 0;
                for (int ind = 0; ind < addLabels; ind++)
                {
                    // Same millimetre-to-pixel formula as VytvorStitek, so blanks match the label
                    // size; it uses the dpi stored while drawing the labels above.
                    int width = (int)(Convert.ToDouble(tbStitekX.Text) / 25.4f * dpi * 2);
                    int height = (int)(Convert.ToDouble(tbStitekY.Text) / 25.4f * dpi * 2);
                    Bitmap prazdny = new Bitmap(width, height);
                    // Získání grafického objektu z bitmapy
                    Graphics graphics = Graphics.FromImage(prazdny);

                    // Vyplnění obrázku bílou barvou
                    graphics.Clear(Color.White);
                    seznamStitku.Add(prazdny);
                }

                // Rozdělení štítků na stránky
                int pageIndex = 0;
                // Each pass fills one page; after padding every page holds exactly
                // maxPocetStitkuNaStrance labels.
                while (pageIndex < seznamStitku.Count)
                {
                    int labelsToPrint = Math.Min(maxPocetStitkuNaStrance, seznamStitku.Count - pageIndex);
                    // All labels share one size, so the first label sets the cell size and the
                    // page is columns x rows cells with no gaps.
                    int pageWidth = numberOfLabelsInRow * seznamStitku[0].Width;
                    int pageHeight = numberOfRows * seznamStitku[0].Height;

                    Bitmap stranka = new Bitmap(pageWidth, pageHeight);
                    Graphics g = Graphics.FromImage(stranka);

                    int labelIndex = 0;
                    for (int row = 0; row < numberOfRows; row++)
                    {
                        for (int col = 0; col < numberOfLabelsInRow; col++)
                        {
                            // Guard for a partial page; cells past the end would stay transparent.
                            if (labelIndex < labelsToPrint)
                            {
                                Bitmap stitek = seznamStitku[pageIndex + labelIndex];
                                int x = col * stitek.Width;
                                int y = row * stitek.Height;
                                g.DrawImage(stitek, x, y);
                            }
                            labelIndex++;
                        }
                    }

                    seznamStranek.Add(stranka);
                    pageIndex += maxPocetStitkuNaStrance;
                }
            }
        }

        /// <summary>
        /// Returns the label bitmap for one part, or a 1x1 bitmap when either size exceeds 300 mm
        /// or any step throws, such as a non-numeric size.
        /// </summary>
        private Bitmap VytvorStitek(Polozka p)
        {
            // Stored in the field as well as used here, because PripravitStitky sizes blank labels
            // with it.
            using (Graphics obrazovka = Graphics.FromHwnd(IntPtr.Zero)) dpi = obrazovka.DpiX;

            // Number of checked detail rows; it drives both the detail font size and the row
            // spacing.
            int pocetRadkuNazvu = 0;
            if(cbSestava.Checked)pocetRadkuNazvu++;
            if(cbSila.Checked)pocetRadkuNazvu++;
            if(cbJakost.Checked)pocetRadkuNazvu++;
            if(cbRozmer.Checked)pocetRadkuNazvu++;
            if(cbHmotnost.Checked)pocetRadkuNazvu++;
            if(cbKusy.Checked)pocetRadkuNazvu++;
            if(cbPoznamka.Checked)pocetRadkuNazvu++;
            double fontSize;
            // Up to 5 rows gives 14/11 ≈ 1.27; 6 rows gives 7/6 ≈ 1.17 and 7 rows 1.0, so more
            // rows get smaller text.
            if (pocetRadkuNazvu <= 5) fontSize = 14.0 / 11;
            else fontSize= 7.0/pocetRadkuNazvu;
            

            try
            {
                // Sizes are parsed with the thread culture set in NacistLokalizaci, so the decimal
                // separator follows the chosen language.
                if (Convert.ToDouble(tbStitekX.Text) <= 300 && Convert.ToDouble(tbStitekY.Text) <= 300)
                {
                    // Millimetres to pixels at twice the screen DPI. Example: 105 x 74 mm at 96
                    // DPI gives (int)(105/25.4*96*2) = 793 by (int)(74/25.4*96*2) = 559 pixels.
                    int width = (int)(Convert.ToDouble(tbStitekX.Text) / 25.4f * dpi * 2);
                    int height = (int)(Convert.ToDouble(tbStitekY.Text) / 25.4f * dpi * 2);
                    // Vytvoření bitmapy se zadanými rozměry
                    Bitmap bitmap = new Bitmap(width, height);

                    // Získání grafického objektu z bitmapy
                    using Graphics graphics = Graphics.FromImage(bitmap);

                    // Vyplnění obrázku bílou barvou
                    graphics.Clear(Color.White);

                    // Vykreslení textu do grafického objektu
                    using Font _font = new Font("Arial", (float)Convert.ToDouble(tbStitekY.Text) / 2, FontStyle.Bold);

                    // Zmenšení písma názvu, aby se vešel na šířku štítku
                    double maxSirkaNazvu = bitmap.Width * 0.8;
                    // The name starts in bold at half the label height in points (74 mm gives 37
                    // pt) and shrinks 1 pt at a time until it fits 80% of the width; the loop
                    // stops before reaching 0 pt.
                    Font _nazevFont = _font;
                    float sirkaNazvu = graphics.MeasureString(p.Nazev, _nazevFont).Width;
                    while (sirkaNazvu > maxSirkaNazvu)
                    {
                        float novaVelikost = _nazevFont.Size - 1;
                        if (novaVelikost <= 0) break;
                        if (_nazevFont != _font) _nazevFont.Dispose();
                        _nazevFont = new Font(_font.FontFamily, novaVelikost, _font.Style);
                        sirkaNazvu = graphics.MeasureString(p.Nazev, _nazevFont).Width;
                    }

                    // Detail font is a quarter of the height times fontSize, e.g. 74 / 4 * 1.27 ≈
                    // 23.5 pt.
                    using Font _textFont = new Font("Arial", (float)Convert.ToDouble(tbStitekY.Text) / 4 * (float)fontSize);

                    // Integer pixel step between detail rows. Example: 559 px and 7 rows gives
                    // (559 - 260) / 8 = 37, so the rows are drawn at y = 157, 194, ... 379.
                    int roztec = (bitmap.Size.Height - 260) / (pocetRadkuNazvu + 1);

                    // nazev starts as the name and gathers each checked detail line below; in
                    // plain QR mode it becomes the QR payload.
                    string nazev = p.Nazev;
                    //Vlastní text na štítku
                    string sestava = Resources.Resources.stringSestava + p.Sestava;
                    string sila = Resources.Resources.stringSila + p.Sila + " " + Resources.Resources.string_mm;
                    string jakost = Resources.Resources.stringJakost + p.Jakost;
                    string rozmer = Resources.Resources.stringRozmer + p.Delka + " x " + p.Sirka + " " + Resources.Resources.string_mm;
                    string hmotnost = Resources.Resources.stringHmotnost + p.Hmotnost + " " + Resources.Resources.string_kg;
                    string kusy = Resources.Resources.stringKusy + p.Kusy;
                    string poznamka = Resources.Resources.stringPoznamka + p.Poznamka;

                    int marginX = 80;
                    int marginY = 120;
                    int increment = 0;

                    // The name sits at (80, 80); detail rows are offset from marginY instead.
                    graphics.DrawString(nazev, _nazevFont, Brushes.Black, new PointF(marginX, marginX));
                    if (_nazevFont != _font) _nazevFont.Dispose();
                    
                    if (cbSestava.Checked)
                    {
                        increment++;
                        nazev += "\n" + sestava;
                        // In QR plus thumbnail mode the details are not drawn but are still
                        // appended to nazev.
                        if (!rbQRnahled.Checked)
                        {
                            graphics.DrawString(sestava, _textFont, Brushes.Black, new PointF(marginX, marginY+roztec*increment));
                        }
                    }
                    if (cbSila.Checked)
                    {
                        increment++;
                        nazev += "\n" + sila;
                        if (!rbQRnahled.Checked)
                        {
                            graphics.DrawString(sila, _textFont, Brushes.Black, new PointF(marginX, marginY + roztec * increment));
                        }
                    }
                    if (cbJakost.Checked)
                    {
                        increment++;
                        nazev += "\n" + jakost;
                        if (!rbQRnahled.Checked)
                        {
                            graphics.DrawString(jakost, _textFont, Brushes.Black, new PointF(marginX, marginY + roztec * increment));
                        }
                    }
                    if (cbRozmer.Checked)
                    {
                        increment++;
                        nazev += "\n" + rozmer;
                        if (!rbQRnahled.Checked)
                        {
                            graphics.DrawString(rozmer, _textFont, Brushes.Black, new PointF(marginX, marginY + roztec * increment));
                        }
                    }
                    if (cbHmotnost.Checked)
                    {
                        increment++;
                        nazev += "\n" + hmotnost;
                        if (!rbQRnahled.Checked)
                        {
                            graphics.DrawString(hmotnost, _textFont, Brushes.Black, new PointF(marginX, marginY + roztec * increment));
                        }
                    }
                    if (cbKusy.Checked)
                    {
                        increment++;
                        nazev += "\n" + kusy;
                        if (!rbQRnahled.Checked)
                        {
                            graphics.DrawString(kusy, _textFont, Brushes.Black, new PointF(marginX, marginY + roztec * increment));
                        }
                    }
                    if (cbPoznamka.Checked)
                    {
                        increment++;
                        nazev += "\n" + poznamka;
                        if (!rbQRnahled.Checked)
                        {
                            graphics.DrawString(poznamka, _textFont, Brushes.Black, new PointF(marginX, marginY + roztec * increment));
                        }
                    }
                    // Footer in italic at a quarter of the height, placed so its bottom lies 100
                    // px above the label's bottom edge.
                    if (cbZapati.Checked)
                    {
                        using Font _zapatiFont = new Font("Arial", (float)Convert.ToDouble(tbStitekY.Text) / 4, FontStyle.Italic);
                        float textPosY = bitmap.Size.Height - _zapatiFont.GetHeight(graphics) - 100;
                        nazev += "\n" + tbZapati.Text;
                        graphics.DrawString(tbZapati.Text, _zapatiFont, Brushes.Black, new PointF(marginX, textPosY));
                    }

                    // Both full-QR modes ignore the checkboxes and encode every field plus the
                    // footer text, even when the footer is off; for this reason those modes keep
                    // tbZapati enabled.
                    if (rbQRall.Checked || rbQRnahled.Checked) nazev = p.Nazev +
                            "\n" +
                            sestava +
                            "\n" +
                            sila +
                            "\n" +
                            jakost +
                            "\n" +
                            rozmer +
                            "\n" +
                            hmotnost +
                            "\n" +
                            kusy +
                            "\n" +
                            poznamka +
                            "\n" +
                            tbZapati.Text;

                    // rbQR encodes only the printed lines gathered above, while the other two
                    // modes encode everything.
                    if (rbQR.Checked || rbQRall.Checked || rbQRnahled.Checked)
                    {
                        using var qrCodeGenerator = new QRCodeGenerator();
                        using var qrCodeData = qrCodeGenerator.CreateQrCode(nazev, QRCodeGenerator.ECCLevel.Q);
                        using var qrCode = new QRCode(qrCodeData);
                        int pixelsPerModule = 10;
                        using Bitmap qrCodeImage = qrCode.GetGraphic(pixelsPerModule);
                        // The QR side starts at the label height in millimetres at single DPI (74
                        // mm gives about 280 px). It shrinks by 10% while the unshrunk name font
                        // height, a 20 px gap and the code exceed the height minus 100 px, or
                        // while it is wider than a third of the label. It stops at 100 px or less;
                        // e.g. 280 > 793 / 3 = 264, so one step gives about 252.
                        double obrazekWidth = ((Convert.ToDouble(tbStitekY.Text) / 25.4f) * dpi);
                        while ((marginX + _font.Height + 20 + obrazekWidth > bitmap.Size.Height - 100 ||
                            obrazekWidth > bitmap.Size.Width / 3) &&
                            obrazekWidth > 100)
                        {
                            //Zmenšení obrázku
                            obrazekWidth *= 0.9;
                        }
                        // The QR image, generated at 10 px per module, is scaled to the final
                        // square size.
                        using Bitmap resizedImage = new Bitmap(qrCodeImage, new Size(Convert.ToInt32(obrazekWidth), Convert.ToInt32(obrazekWidth)));

                        float borderWidth = 80;
                        // Right edge kept 80 px from the label edge, matching the left margin.
                        float marginRight = bitmap.Size.Width - resizedImage.Size.Width - borderWidth;

                        // The code is vertically centred; in QR plus thumbnail mode it moves to
                        // the left because the text is left out and the thumbnail takes the right
                        // side.
                        if(rbQRnahled.Checked)
                            graphics.DrawImage(resizedImage, new PointF(marginX, bitmap.Size.Height / 2 - (float)obrazekWidth / 2));
                        else
                            graphics.DrawImage(resizedImage, new PointF(marginRight, (bitmap.Size.Height)/2 - (float)obrazekWidth / 2));
                    }
                    if (rbNahled.Checked || rbQRnahled.Checked)
                    {
                        // The thumbnail is looked up as the part name plus ".jpg" in the working
                        // directory; if that file is missing the label is drawn without it.
                        string nahled = p.Nazev + ".jpg";
                        if (File.Exists(nahled))
                        {
                            using Image obrazek = Image.FromFile(nahled);
                            // The thumbnail box is a third of the width by half the height
                            // (integer division), e.g. 264 x 279 px on a 793 x 559 label.
                            double pageWidth = bitmap.Size.Width / 3;
                            double pageHeight = bitmap.Size.Height / 2;

                            int resizeWidth, resizeHeight, posX, posY;

                            double imageRatio = (double)obrazek.Width / obrazek.Height;
                            double pageRatio = pageWidth / pageHeight;
                            // Fits the image inside the box keeping its aspect ratio, 80 px from
                            // the right edge and vertically centred. Example: an 800 x 600 drawing
                            // (ratio 1.33 > 0.95) becomes 264 x 198 at x = 449, y = 180.
                            if (imageRatio > pageRatio)
                            {
                                // Obrázek je širší než stránka
                                resizeWidth = Convert.ToInt32(pageWidth);
                                resizeHeight = Convert.ToInt32(pageWidth / imageRatio);
                                posX = bitmap.Size.Width - resizeWidth - marginX;
                                posY = (bitmap.Size.Height / 2) - (resizeHeight / 2);
                            }
                            else
                            {
                                // Obrázek je vyšší nebo stejné poměry stran jako stránka
                                resizeWidth = Convert.ToInt32(pageHeight * imageRatio);
                                resizeHeight = Convert.ToInt32(pageHeight);
                                posX = bitmap.Size.Width - resizeWidth - marginX;
                                posY = (bitmap.Size.Height / 2) - (resizeHeight / 2);
                            }
                            using Bitmap resizedObrazek = new Bitmap(obrazek, new Size(resizeWidth, resizeHeight));
                            // Dark strokes are thickened to 3 px after scaling down.
                            using Bitmap outObrazek = RasterizeLines(resizedObrazek, 3);
                            // Vykreslení obrázku na bitmapu
                            graphics.DrawImage(outObrazek, new Rectangle(posX, posY,
                                resizeWidth, resizeHeight));
                        }
                    }

                    return bitmap;
                }
            }
            catch { }
            // Reached on a size over 300 mm or any exception; callers get a 1x1 image instead of
            // an error.
            return new Bitmap(1, 1);
        }

        /// <summary>
        /// Returns a new bitmap where every pixel with a red component below 200 becomes a black
        /// square of lineThickness around it. Only the red channel is tested, and all other pixels
        /// stay transparent so the white label shows through. Odd thickness is centred (3 gives
        /// offsets -1..1), while an even value widens it, so 4 gives -2..2, five pixels.
        /// </summary>
        private Bitmap RasterizeLines(Bitmap inputBitmap, int lineThickness)
        {
            Bitmap outputBitmap = new Bitmap(inputBitmap.Width, inputBitmap.Height);

            for (int y = 0; y < inputBitmap.Height; y++)
            {
                for (int x = 0; x < inputBitmap.Width; x++)
                {
                    Color pixelColor = inputBitmap.GetPixel(x, y);

                    // Kontrola, zda je pixel přiliš tmavý
                    if (pixelColor.R < 200)
                    {
                        // Vytvoření čáry okolo pixelu

                        for (int offsetX = -lineThickness / 2; offsetX <= lineThickness / 2; offsetX++)
                        {
                            for (int offsetY = -lineThickness / 2; offsetY <= lineThickness / 2; offsetY++)
                            {
                                int lineX = x + offsetX;
                                int lineY = y + offsetY;

                                // Squares are clipped at the image edges.
                                if (lineX >= 0 && lineX < inputBitmap.Width && lineY >= 0 && lineY < inputBitmap.Height)
                                {
                                    outputBitmap.SetPixel(lineX, lineY, Color.Black);
                                }
                            }
                        }
                    }
                }
            }

            return outputBitmap;
        }

        /// <summary>
        /// Prints with zero margins and the origin at the margins, with one PrintPage call per page
        /// bitmap. The page index is reset after the dialog whether the user printed, cancelled or
        /// printing failed.
        /// </summary>
        private void TisknoutStranky()
        {
            PrintDocument printDocument = new PrintDocument();
            printDocument.OriginAtMargins = true;
            printDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            // Nastavení události pro tisk každé stránky
            printDocument.PrintPage += new PrintPageEventHandler(PrintDocument_PrintPage);

            // Otevření dialogu pro výběr tiskárny
            PrintDialog printDialog = new PrintDialog();
            printDialog.Document = printDocument;
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    printDocument.Print();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Tisk se nezdařil: " + ex.Message);
                }
            }

            // Nastavení indexu na prvním obrázku pro další tisknutí
            currentPageIndex = 0;
        }

        /// <summary>
        /// Scales each page to fit the paper, keeping its aspect ratio, and centres it. Example: 2
        /// x 4 labels of 793 x 559 px give 1586 x 2236; on A4 bounds of 827 x 1169 hundredths of an
        /// inch the scale is min(0.521, 0.523) = 0.521, drawing about 827 x 1166 at y ≈ 1.5.
        /// </summary>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (currentPageIndex < seznamStranek.Count)
            {
                Bitmap image = seznamStranek[currentPageIndex];
                RectangleF destinationRect = e.PageBounds;

                // Zachování proporcí obrázku při zmenšování na velikost stránky
                float scaleFactor = Math.Min(destinationRect.Width / image.Width, destinationRect.Height / image.Height);
                float scaledWidth = image.Width * scaleFactor;
                float scaledHeight = image.Height * scaleFactor;

                // Vypočtení umístění obrázku na střed stránky
                float x = (e.PageBounds.Width - scaledWidth) / 2;
                float y = (e.PageBounds.Height - scaledHeight) / 2;

                destinationRect = new RectangleF(x, y, scaledWidth, scaledHeight);

                // Vykreslení obrázku na stránku
                e.Graphics.DrawImage(image, destinationRect);

                // Nastavení indexu na další obrázek pro další tisknutí
                currentPageIndex++;

                // Nastavení, zda se má pokračovat v tisku
                e.HasMorePages = (currentPageIndex < seznamStranek.Count);
            }
        }

        /// <summary>
        /// Column and row counts are read only when printing, so changing them does not redraw the
        /// single-label preview.
        /// </summary>
        private void numX_ValueChanged(object sender, EventArgs e)
        {
            
        }

        private void numY_ValueChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The footer box stays enabled with the footer off while a full-QR mode is chosen, because
        /// those modes put its text in the code.
        /// </summary>
        private void cbZapati_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
            if (cbZapati.Checked) tbZapati.Enabled = true;
            else if (!(rbQRall.Checked || rbQRnahled.Checked)) tbZapati.Enabled = false;
        }

        private void cbSestava_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void cbSila_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void cbJakost_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void cbRozmer_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void cbHmotnost_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void cbKusy_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void cbPoznamka_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void btnZavrit_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosing, which saves the settings.
            Close();
        }

        private void tbZapati_TextChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void rbNahled_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void rbQR_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        private void rbNic_CheckedChanged(object sender, EventArgs e)
        {
            GenerovatNahled();
        }

        /// <summary>
        /// Restores options from config.xml in the working directory. A missing file, or a missing
        /// count element (read as 0, below the minimum of 1), throws and stops here, so later
        /// options keep their designer defaults; missing boolean elements read as false.
        /// </summary>
        private void NacistNastaveni()
        {
            try
            {
                XDocument doc = XDocument.Load("config.xml");

                XElement nastaveniElement = doc.Element("nastaveni");

                tbStitekX.Text = nastaveniElement.Element("delka")?.Value;
                tbStitekY.Text = nastaveniElement.Element("sirka")?.Value;
                numX.Value = Convert.ToInt32(nastaveniElement.Element("pocetX")?.Value);
                numY.Value = Convert.ToInt32(nastaveniElement.Element("pocetY")?.Value);

                cbSestava.Checked = Convert.ToBoolean(nastaveniElement.Element("sestava")?.Value);
                cbSila.Checked = Convert.ToBoolean(nastaveniElement.Element("sila")?.Value);
                cbJakost.Checked = Convert.ToBoolean(nastaveniElement.Element("jakost")?.Value);
                cbRozmer.Checked = Convert.ToBoolean(nastaveniElement.Element("rozmer")?.Value);
                cbHmotnost.Checked = Convert.ToBoolean(nastaveniElement.Element("hmotnost")?.Value);
                cbKusy.Checked = Convert.ToBoolean(nastaveniElement.Element("kusy")?.Value);
                cbPoznamka.Checked = Convert.ToBoolean(nastaveniElement.Element("poznamka")?.Value);

                // Radio buttons are set in turn; setting one true clears the others in its group,
                // and setting one false leaves the others unchanged.
                rbNahled.Checked = Convert.ToBoolean(nastaveniElement.Element("nahled")?.Value);
                rbQR.Checked = Convert.ToBoolean(nastaveniElement.Element("qr")?.Value);
                rbQRall.Checked = Convert.ToBoolean(nastaveniElement.Element("qrAll")?.Value);
                rbQRnahled.Checked = Convert.ToBoolean(nastaveniElement.Element("qrNahled")?.Value);
                rbNic.Checked = Convert.ToBoolean(nastaveniElement.Element("nic")?.Value);

                cbZapati.Checked = Convert.ToBoolean(nastaveniElement.Element("zapati")?.Value);
                // Surrounding whitespace is trimmed from the saved footer text; a missing element
                // yields null.
                tbZapati.Text = nastaveniElement.Element("zapatiText")?.Value.Trim();

                rbVsechny.Checked = Convert.ToBoolean(nastaveniElement.Element("stitkyVsechny")?.Value);
                rbJeden.Checked = Convert.ToBoolean(nastaveniElement.Element("stitkyJeden")?.Value);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Nepodařilo se načíst nastavení: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on every close, including through btnZavrit.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            UlozitNastaveni();
        }

        /// <summary>
        /// Writes the same element names NacistNastaveni reads; booleans and counts are written as
        /// text that Convert turns back into values.
        /// </summary>
        private void UlozitNastaveni()
        {
            try
            {
                // Vytvoření XML dokumentu
                XDocument doc = new XDocument(
                    new XElement("nastaveni",
                        new XElement("delka", tbStitekX.Text),
                        new XElement("sirka", tbStitekY.Text),
                        new XElement("pocetX", numX.Value),
                        new XElement("pocetY", numY.Value),

                        new XElement("sestava", cbSestava.Checked),
                        new XElement("sila", cbSila.Checked),
                        new XElement("jakost", cbJakost.Checked),
                        new XElement("rozmer", cbRozmer.Checked),
                        new XElement("hmotnost", cbHmotnost.Checked),
                        new XElement("kusy", cbKusy.Checked),
                        new XElement("poznamka", cbPoznamka.Checked),
                        
                        new XElement("nahled", rbNahled.Checked),
                        new XElement("qr", rbQR.Checked),
                        new XElement("qrAll", rbQRall.Checked),
                        new XElement("qrNahled", rbQRnahled.Checked),
                        new XElement("nic", rbNic.Checked),

                        new XElement("zapati", cbZapati.Checked),
                        new XElement("zapatiText", tbZapati.Text),

                        new XElement("stitkyVsechny", rbVsechny.Checked),
                        new XElement("stitkyJeden", rbJeden.Checked)
                    ));

                // Uložení XML dokumentu pro další použití
                doc.Save("config.xml");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Nepodařilo se uložit nastavení: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps the language code to a culture; any code not listed falls back to cs-CZ.
        /// </summary>
        private void NacistLokalizaci(string lokalizace)
        {
            CultureInfo cul;
            switch (lokalizace)
            {
                case "en":
                    cul = new CultureInfo("en-US");
                    break;
                case "pl":
                    cul = new CultureInfo("pl-PL");
                    break;
                case "hu":
                    cul = new CultureInfo("hu-HU");
                    break;
                case "de":
                    cul = new CultureInfo("de-DE");
                    break;
                case "fr":
                    cul = new CultureInfo("fr-FR");
                    break;
                case "hr":
                    cul = new CultureInfo("hr-HR");
                    break;
                case "ro":
                    cul = new CultureInfo("ro-RO");
                    break;
                case "pt":
                    cul = new CultureInfo("pt-PT");
                    break;
                case "ru":
                    cul = new CultureInfo("ru-RU");
                    break;
                case "bg":
                    cul = new CultureInfo("bg-BG");
                    break;
                default:
                    cul = new CultureInfo("cs-CZ");
                    break;
            }
            // The thread culture is set before the captions below are read and before any size is
            // parsed, so culture-dependent lookups and number parsing follow the chosen language.
            Thread.CurrentThread.CurrentCulture = cul;
            Thread.CurrentThread.CurrentUICulture = cul;

            Text = Resources.Resources._Form1;
            btnTisk.Text = Resources.Resources.btnTisk;
            btnZavrit.Text = Resources.Resources.btnZavrit;
            cbHmotnost.Text = Resources.Resources.cbHmotnost;
            cbJakost.Text = Resources.Resources.cbJakost;
            cbKusy.Text = Resources.Resources.cbKusy;
            cbNazev.Text = Resources.Resources.cbNazev;
            cbPoznamka.Text = Resources.Resources.cbPoznamka;
            cbRozmer.Text = Resources.Resources.cbRozmer;
            cbSestava.Text = Resources.Resources.cbSestava;
            cbSila.Text = Resources.Resources.cbSila;
            cbZapati.Text = Resources.Resources.cbZapati;
            gbNahled.Text = Resources.Resources.gbNahled;
            gbNastaveni.Text = Resources.Resources.gbNastaveni;
            gbParametry.Text = Resources.Resources.gbParametry;
            gbUdaje.Text = Resources.Resources.gbUdaje;
            labelPocet.Text = Resources.Resources.labelPocet;
            labelRozmer.Text = Resources.Resources.labelRozmer;
            rbJeden.Text = Resources.Resources.rbJeden;
            rbNahled.Text = Resources.Resources.rbNahled;
            rbNic.Text = Resources.Resources.rbNic;
            rbQR.Text = Resources.Resources.rbQR;
            rbQRall.Text = Resources.Resources.rbQRall;
            rbQRnahled.Text = Resources.Resources.rbQRnahled;
            rbVsechny.Text = Resources.Resources.rbVsechny;
        }

        /// <summary>
        /// Full-QR mode encodes the footer text, so the footer box is enabled even with the footer
        /// checkbox off; it is disabled again only when neither applies.
        /// </summary>
        private void rbQRall_CheckedChanged(object sender, EventArgs e)
        {
            if (rbQRall.Checked) tbZapati.Enabled = true;
            else if (!cbZapati.Checked) tbZapati.Enabled = false;
            GenerovatNahled();
        }

        /// <summary>
        /// Same rule as the full-QR mode, since QR plus thumbnail also encodes the footer text.
        /// </summary>
        private void rbQRnahled_CheckedChanged(object sender, EventArgs e)
        {
            if (rbQRnahled.Checked) tbZapati.Enabled = true;
            else if (!cbZapati.Checked) tbZapati.Enabled = false;
            GenerovatNahled();
        }
    }
}
