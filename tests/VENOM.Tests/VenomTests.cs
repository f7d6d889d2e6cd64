using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuoteSite;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using VENOM.My;
using Xunit;

namespace VENOM.Tests
{
    // The jobs run from the program's own forms; the quote site is the stand-in in stubs/QuoteSite on
    // 127.0.0.1, and the browser is Debian's headless Chromium through its chromedriver.
    public class VenomTests : IDisposable
    {
        static int port = 18187;
        readonly Site site;
        readonly string venom = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "VENOM");
        readonly List<string> messages = new List<string>();
        Timer timer;

        public VenomTests()
        {
            site = new Site("http://127.0.0.1:" + port++ + "/");
            site.Add(new Quote { Number = "3000195363743", Revision = "1", CustomerNumber = "530012345", AccountNumber = "APID-77120", Total = "12,480.00" });
            site.Start();
            MySettingsProperty.Settings["QuoteBaseUrl"] = site.BaseUrl;
            if (Environment.GetEnvironmentVariable("SE_CHROMEDRIVER") == null)
                Environment.SetEnvironmentVariable("SE_CHROMEDRIVER", "/usr/bin/chromedriver");
            if (Directory.Exists(venom))
                Directory.Delete(venom, true);
            FolderPaths.Initialize();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template.html"), Path.Combine(venom, "SYSTEM", "Template.html"));
        }

        public void Dispose()
        {
            timer?.Dispose();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
            site.Stop();
        }

        // Answers the modal dialogs as they open, in order: a string fills the input box and
        // presses OK, or is the folder chosen in the folder dialog; a message box's text is kept.
        void Answer(params string[] answers)
        {
            var queue = new Queue<string>(answers);
            timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal);
                if (f == null)
                    return;
                FieldInfo owner = f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                TextBox box = f.Controls.OfType<TextBox>().FirstOrDefault();
                if (text != null)
                    messages.Add((string)text.GetValue(f));
                else if (queue.Count == 0)
                {
                    f.DialogResult = DialogResult.Cancel;
                    return;
                }
                else if (owner != null && owner.GetValue(f) is FolderBrowserDialog folder)
                    folder.SelectedPath = queue.Dequeue();
                else if (box != null)
                    box.Text = queue.Dequeue();
                f.DialogResult = DialogResult.OK;
            };
            timer.Start();
        }

        static Form2 ShowMain()
        {
            var main = new Form2();
            main.Show();
            return main;
        }

        static void WritePdf(string path, params string[] lines)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            var page = builder.AddPage(612, 792);
            for (int i = 0; i < lines.Length; i++)
                page.AddText(lines[i], 11, new PdfPoint(72, 720 - 18 * i), font);
            File.WriteAllBytes(path, builder.Build());
        }

        [Fact]
        public void SplashAsksForTheSenderOnceAndSavesIt()
        {
            MySettingsProperty.Settings.SenderEmail = "";
            Answer("sender@corp.example");
            new Splash().Show();
            Assert.Equal("sender@corp.example", Globals.SenderEmail);
            MySettingsProperty.Settings.Reload();
            Assert.Equal("sender@corp.example", MySettingsProperty.Settings.SenderEmail);
        }

        [Fact]
        public void Button1DownloadsTheQuotePdf()
        {
            Answer("3000195363743.1");
            ShowMain().Button1.PerformClick();
            string pdf = Path.Combine(venom, "DLDownloads", "Quote_3000195363743_1.pdf");
            Assert.True(File.Exists(pdf), string.Join("; ", messages));
            Assert.Contains("Download complete", messages.Single());
        }

        [Fact]
        public void Button1ReportsTheNewPdfWhenAnEarlierOneIsInTheFolder()
        {
            string folder = Path.Combine(venom, "DLDownloads");
            Directory.CreateDirectory(folder);
            WritePdf(Path.Combine(folder, "Quote_3000195360000_1.pdf"), "Quote 3000195360000");
            Answer("3000195363743.1");
            ShowMain().Button1.PerformClick();
            string pdf = Path.Combine(folder, "Quote_3000195363743_1.pdf");
            Assert.True(File.Exists(pdf), string.Join("; ", messages));
            Assert.Equal("Download complete: " + pdf, messages.Single());
        }

        [Fact]
        public void Button2WritesAMessageAndALogRowPerPurchaseOrder()
        {
            string folder = Path.Combine(venom, "INPUT");
            WritePdf(Path.Combine(folder, "Order1.pdf"), "Purchase order L3HPO123456", "Quote 3000195363743", "Total $12,480.00");
            WritePdf(Path.Combine(folder, "Order2.pdf"), "Purchase order L3HPO654321", "Quote 3000195363743.1", "Total $9,000.00");
            WritePdf(Path.Combine(folder, "Letter.pdf"), "Purchase order L3HPO111111", "No quote here");
            WritePdf(Path.Combine(folder, "NoPo.pdf"), "Order without a number", "Quote 3000195363743", "Total $1.00");
            Answer(folder);
            ShowMain().Button2.PerformClick();

            string report = messages.Single();
            Assert.Contains("Missing quote number in Letter.pdf", report);
            var msg = RenvoNex.MailMessage.Load(Path.Combine(venom, "MSG_OUTPUT", "Order1.msg"), RenvoNex.MailMessageFormat.Msg);
            Assert.Equal("PO Message for L3HPO123456", msg.Subject);
            Assert.Equal("Jordan_Sample@corp.example", msg.To[0].Address);
            Assert.Contains("530012345", msg.BodyText);
            Assert.True(File.Exists(Path.Combine(venom, "MSG_OUTPUT", "Order2.msg")));
            Assert.False(File.Exists(Path.Combine(venom, "MSG_OUTPUT", "Letter.msg")));
            var rows = File.ReadAllLines(Path.Combine(venom, "OUTPUT", "PO_QUOTE_LOG.csv")).Skip(1).Select(l => l.Split(',')).ToList();
            Assert.Equal(4, rows.Count);
            Assert.Contains(rows, r => r[1] == "ERROR" && r[2] == "3000195363743");
            Assert.Equal("PO Message for ", RenvoNex.MailMessage.Load(Path.Combine(venom, "MSG_OUTPUT", "NoPo.msg"), RenvoNex.MailMessageFormat.Msg).Subject);
            Assert.Contains(rows, r => r[1] == "L3HPO111111" && r[2] == "ERROR");
            Assert.Contains(rows, r => r[1] == "L3HPO654321" && r[2] == "3000195363743.1");
        }
    }
}
