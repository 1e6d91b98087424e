/*
 * Every test gets a fresh temporary folder as the current directory, holding a Windows-1250 parts
 * file and a config.xml. Dispose restores the directory and both thread cultures, since Form1
 * changes the culture according to its language code. Open shows a Form1 and records, then closes,
 * any message box. Private fields and methods are reached by reflection, and previews are compared
 * as copied bitmaps.
 */
using System.Globalization;
using System.Reflection;
using System.Text;
using OBNELIO;

namespace OBNELIO.Tests
{
    /// <summary>
    /// Each test runs in a fresh working folder holding the parts file and config.xml, as the
    /// program expects them, and drives Form1 as Program creates it.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// Nine §-separated fields per line, with decimal commas and an empty last field in the
        /// second line. The first field is read into Nazev and the eighth into Kusy; the piece
        /// counts are 1, 3 and 2.
        /// </summary>
        const string Parts =
            "Příruba§Rám č.1§10§S235§105,5§74§2,5§1§Žlutá\n" +
            "Úhelník§Rám č.1§8§S355§200§50§1,2§3§\n" +
            "Deska§Stůl§5§S235§300§150§4,1§2§Řez\n";
        /// <summary>
        /// A GUID per test instance keeps the folders of separate tests apart.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "obnelio-" + Guid.NewGuid().ToString("N"));
        readonly string oldDir = Environment.CurrentDirectory;
        /// <summary>
        /// Saved because Form1 sets the thread culture from its language code, as the Czech and
        /// German tests check.
        /// </summary>
        readonly CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture, oldUICulture = Thread.CurrentThread.CurrentUICulture;
        readonly List<string> messages = new List<string>();

        public Form1Tests()
        {
            // Without this provider, Encoding.GetEncoding cannot return Windows-1250 or
            // Windows-1251 on .NET Core.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            WriteParts(Parts, "Windows-1250");
            // The config gives a 105 × 74 label size and a 2 × 2 grid, which differ from the
            // defaults checked when the file is missing. The footer text is only spaces.
            File.WriteAllText("config.xml", "<nastaveni><delka>105</delka><sirka>74</sirka><pocetX>2</pocetX><pocetY>2</pocetY>" +
                "<sestava>true</sestava><nic>true</nic><stitkyJeden>true</stitkyJeden><zapatiText>  </zapatiText></nastaveni>");
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
            Thread.CurrentThread.CurrentCulture = oldCulture;
            Thread.CurrentThread.CurrentUICulture = oldUICulture;
            // Failures to delete are ignored so that a leftover file cannot fail the test.
            try { Directory.Delete(dir, true); } catch { }
        }

        static void WriteParts(string text, string encoding) =>
            File.WriteAllBytes("galnonix_label.txt", Encoding.GetEncoding(encoding).GetBytes(text));

        /// <summary>Opens the form (its Load runs), closing and recording any message box it shows.</summary>
        Form1 Open(string code)
        {
            var form = new Form1(code);
            // DoEvents lets Load run and any message box appear while the timer is ticking.
            WithMessageBoxes(() => { form.Show(); Application.DoEvents(); });
            return form;
        }

        void WithMessageBoxes(Action action)
        {
            // Every 100 ms, each open form whose type name contains MessageBox is recorded and
            // closed.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        // The message text is taken from the box's private string fields, joined
                        // with spaces. Tests therefore check messages with Contains.
                        messages.Add(string.Join(" ", f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                            .Where(fi => fi.FieldType == typeof(string)).Select(fi => fi.GetValue(f))));
                        f.Close();
                    }
            };
            timer.Start();
            // The timer stops in finally, so it never closes boxes shown outside the action.
            try { action(); } finally { timer.Stop(); timer.Dispose(); }
        }

        static T Field<T>(Form1 f, string name) =>
            (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);

        /// <summary>
        /// Invokes a private parameterless instance method.
        /// </summary>
        static object Call(Form1 f, string name) =>
            typeof(Form1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null);

        /// <summary>A copy, since the form disposes each preview when it draws the next.</summary>
        static Bitmap Preview(Form1 f) => (Bitmap)Field<PictureBox>(f, "pbPreview").Image?.Clone();

        /// <summary>
        /// Different sizes mean different images. Otherwise every second pixel in both directions
        /// is compared.
        /// </summary>
        static bool SameImage(Bitmap a, Bitmap b)
        {
            if (a.Size != b.Size) return false;
            for (int y = 0; y < a.Height; y += 2)
                for (int x = 0; x < a.Width; x += 2)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y)) return false;
            return true;
        }

        [Fact]
        public void NoCodeStartsInCzechAndReadsTheFileAsWindows1250()
        {
            // An empty code is what Program passes when no argument is given.
            var form = Open("");
            Assert.Equal("Tisk", Field<Button>(form, "btnTisk").Text);
            Assert.Equal("cs-CZ", Thread.CurrentThread.CurrentCulture.Name);
            var parts = Field<List<Polozka>>(form, "seznamPolozek");
            // The accented names come out right only when the file is decoded as Windows-1250.
            Assert.Equal(new[] { "Příruba", "Úhelník", "Deska" }, parts.Select(p => p.Nazev));
            // Kusy holds the piece count as text.
            Assert.Equal("3", parts[1].Kusy);
            Assert.True(Preview(form).Width > 1);
            form.Close();
        }

        [Fact]
        public void RussianCodeGivesRussianCaptionsAndReadsWindows1251()
        {
            // The file is rewritten in Windows-1251 with a single Cyrillic part.
            WriteParts("Фланец§Рама§10§S235§105§74§2§1§Жёлтый\n", "Windows-1251");
            var form = Open("-ru");
            // The caption must equal the ru-RU resource string for btnTisk.
            Assert.Equal(new System.Resources.ResourceManager("OBNELIO.Resources.Resources", typeof(Form1).Assembly).GetString("btnTisk", new CultureInfo("ru-RU")), Field<Button>(form, "btnTisk").Text);
            Assert.Matches("[А-Яа-я]", Field<Button>(form, "btnTisk").Text);
            Assert.Equal("Фланец", Field<List<Polozka>>(form, "seznamPolozek")[0].Nazev);
            form.Close();
        }

        [Fact]
        public void GermanCodeParsesSizesWithTheGermanDecimalComma()
        {
            var form = Open("de");
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
            Assert.NotEqual("Tisk", Field<Button>(form, "btnTisk").Text);
            Field<TextBox>(form, "tbStitekX").Text = "52,5";
            // The preview is two labels wide, from the config's grid. For example, at 300 dpi:
            // 52.5 / 25.4 ≈ 2.067 in, × 300 × 2 ≈ 1240 px. The assertion holds only if "52,5" was
            // parsed as 52.5.
            Assert.Equal((int)(52.5 / 25.4f * Field<float>(form, "dpi") * 2), Preview(form).Width);
            form.Close();
        }

        [Fact]
        public void PreviewFollowsDetailsFooterAndModes()
        {
            var form = Open("en");
            // Each following change must alter the preview bitmap.
            var before = Preview(form);
            Field<CheckBox>(form, "cbSestava").Checked = false;
            var noAssembly = Preview(form);
            Assert.False(SameImage(before, noAssembly));
            Field<CheckBox>(form, "cbZapati").Checked = true;
            Field<TextBox>(form, "tbZapati").Text = "Footer";
            Assert.False(SameImage(noAssembly, Preview(form)));
            var text = Preview(form);
            Field<RadioButton>(form, "rbQR").Checked = true;
            Assert.False(SameImage(text, Preview(form)));
            form.Close();
        }

        [Fact]
        public void ThumbnailModeDrawsTheDrawingOfThePartWithThickenedLines()
        {
            using (var jpg = new Bitmap(200, 100))
            {
                using (var g = Graphics.FromImage(jpg)) { g.Clear(Color.White); g.DrawLine(Pens.Black, 0, 50, 199, 50); }
                // The image is named after the first part's Nazev and holds a 1 px black line at
                // mid-height.
                jpg.Save("Příruba.jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            var form = Open("en");
            var text = Preview(form);
            Field<RadioButton>(form, "rbNahled").Checked = true;
            var thumb = Preview(form);
            Assert.False(SameImage(text, thumb));
            // the 1 px line of the drawing, scaled into the right third, is drawn 3 px thick
            int x = thumb.Width - 80 - 10, dark = 0;
            for (int y = 0; y < thumb.Height; y++) if (thumb.GetPixel(x, y).R < 100) dark++;
            // A range rather than an exact count allows for the blur of JPEG compression.
            Assert.InRange(dark, 2, 6);
            form.Close();
        }

        [Fact]
        public void OneLabelPerPieceIsPaddedToFullPages()
        {
            var form = Open("en");
            Field<RadioButton>(form, "rbVsechny").Checked = true;
            // Builds the labels and pages directly, without printing.
            Call(form, "PripravitStitky");
            var labels = Field<List<Bitmap>>(form, "seznamStitku");
            var pages = Field<List<Bitmap>>(form, "seznamStranek");
            // 1 + 3 + 2 pieces = 6 labels, padded to 8 on two pages of 2 x 2
            Assert.Equal(8, labels.Count);
            Assert.Equal(2, pages.Count);
            // The three pieces of the second part share one bitmap at indices 1 to 3.
            Assert.Same(labels[1], labels[3]);
            // A page is the config's 2 × 2 grid of labels.
            Assert.Equal(2 * labels[0].Width, pages[0].Width);
            Assert.Equal(2 * labels[0].Height, pages[0].Height);
            form.Close();
        }

        [Fact]
        public void OneLabelPerPartFillingTheLastPageAddsNoBlankPage()
        {
            var form = Open("en");
            // A 3 × 1 grid holds the three parts' labels on exactly one full page.
            Field<NumericUpDown>(form, "numX").Value = 3;
            Field<NumericUpDown>(form, "numY").Value = 1;
            Call(form, "PripravitStitky");
            Assert.Equal(3, Field<List<Bitmap>>(form, "seznamStitku").Count);
            Assert.Single(Field<List<Bitmap>>(form, "seznamStranek"));
            form.Close();
        }

        [Fact]
        public void PrintWithAPieceCountOrSizeThatIsNoNumberShowsItsMessage()
        {
            // Only the second line contains "§3§", so that part's piece count becomes 1,5, which
            // is not a whole number.
            WriteParts(Parts.Replace("§3§", "§1,5§"), "Windows-1250");
            var form = Open("en");
            Field<RadioButton>(form, "rbVsechny").Checked = true;
            WithMessageBoxes(() => Field<Button>(form, "btnTisk").PerformClick());
            Field<RadioButton>(form, "rbJeden").Checked = true;
            // Unparsable size text makes the second print fail as well.
            Field<TextBox>(form, "tbStitekX").Text = "abc";
            WithMessageBoxes(() => Field<Button>(form, "btnTisk").PerformClick());
            // One failure message per click.
            Assert.Equal(2, messages.Count(m => m.Contains("Tisk se nezdařil")));
            form.Close();
        }

        [Fact]
        public void OptionsAreSavedOnCloseAndRestoredOnNextStart()
        {
            var form = Open("en");
            // Each option changed here differs from the config written by the constructor, so the
            // restored values can only come from the save on close.
            Field<TextBox>(form, "tbStitekX").Text = "90";
            Field<NumericUpDown>(form, "numY").Value = 5;
            Field<CheckBox>(form, "cbKusy").Checked = false;
            Field<RadioButton>(form, "rbQRall").Checked = true;
            Field<TextBox>(form, "tbZapati").Text = "Galvanika";
            Field<RadioButton>(form, "rbVsechny").Checked = true;
            form.Close();

            // A new form in the same folder reads the saved config.
            var again = Open("en");
            Assert.Equal("90", Field<TextBox>(again, "tbStitekX").Text);
            Assert.Equal(5, Field<NumericUpDown>(again, "numY").Value);
            Assert.False(Field<CheckBox>(again, "cbKusy").Checked);
            Assert.True(Field<RadioButton>(again, "rbQRall").Checked);
            Assert.Equal("Galvanika", Field<TextBox>(again, "tbZapati").Text);
            Assert.True(Field<RadioButton>(again, "rbVsechny").Checked);
            again.Close();
        }

        [Fact]
        public void MissingPartsFileShowsItsMessageAndAnEmptyWindow()
        {
            File.Delete("galnonix_label.txt");
            var form = Open("en");
            Assert.Contains(messages, m => m.Contains("Chyba při čtení souboru"));
            Assert.Empty(Field<List<Polozka>>(form, "seznamPolozek"));
            // Preview returns null because the picture box holds no image.
            Assert.Null(Preview(form));
            form.Close();
        }

        [Fact]
        public void MissingConfigShowsItsMessageAndKeepsDefaults()
        {
            File.Delete("config.xml");
            var form = Open("en");
            Assert.Contains(messages, m => m.Contains("Nepodařilo se načíst nastavení"));
            // The defaults 105 and 4 remain, unlike the config's 2 rows.
            Assert.Equal("105", Field<TextBox>(form, "tbStitekX").Text);
            Assert.Equal(4, Field<NumericUpDown>(form, "numY").Value);
            form.Close();
        }

        [Fact]
        public void SizeOver300MillimetresGivesA1x1Preview()
        {
            var form = Open("en");
            Field<TextBox>(form, "tbStitekY").Text = "301";
            // A label height of 301 mm yields only a 1 × 1 preview.
            Assert.Equal(new Size(1, 1), Preview(form).Size);
            form.Close();
        }
    }
}
