// Tests of 061's WinForms Office viewer jobs that work here.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Spire.OfficobvoVia.Forms;
using Xunit;

namespace Spire.OfficobvoVia.Forms.Tests
{
    public class ViewerTests
    {
        static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        [Fact]
        public void WordTextFileIsShownPageByPageGoesToAPageZoomsAndPrints()
        {
            string path = TempFile(".txt");
            File.WriteAllLines(path, Enumerable.Range(1, 90).Select(i => "Line " + i + " of the sample."));
            using (var form = new Form { Width = 900, Height = 700 })
            {
                var control = new Spire.OfficobvoVia.Forms.OfficobvoVia { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                DocumentViewer viewer = control.Controls[0].Controls.OfType<DocumentViewer>().Single();
                bool opened = false;
                control.DocumentOpened += (s, e) => opened = true;
                form.Show();
                control.LoadFromFile(path, FileType.Word, null);
                DateTime end = DateTime.Now.AddSeconds(60);
                while (!opened && DateTime.Now < end)
                    Application.DoEvents();

                Assert.True(opened);
                Assert.Equal(path, control.FileName);
                Assert.Equal(3, control.PageCount);
                Assert.Equal(1, control.CurrentPageNumber);
                Assert.Equal(3, viewer.RenderPages(1, 3).Length);
                // A large zoom makes the pages outgrow the view.
                viewer.ZoomTo(2000);
                control.GoToPage(2);
                Assert.Equal(2, control.CurrentPageNumber);
                viewer.GoToPreviousPage();
                Assert.Equal(1, control.CurrentPageNumber);
                Assert.False(viewer.CanGoToPreviousPage);

                int sheets = 0;
                var print = control.PrintDocument;
                print.PrintController = new System.Drawing.Printing.PreviewPrintController();
                print.PrintPage += (s, e) => sheets++;
                print.Print();
                Assert.Equal(3, sheets);

                bool closed = false;
                viewer.DocClosed += (s, e) => closed = true;
                control.CloseDocument();
                Assert.True(closed);
                Assert.Equal(0, control.PageCount);
            }
        }

        [Fact]
        public void AMissingFileEndsAsTheCodeEndsIt()
        {
            string path = TempFile(".docx");
            using (var control = new Spire.OfficobvoVia.Forms.OfficobvoVia())
            {
                // The one-argument load swallows every failure; the typed load lets it reach the caller.
                control.LoadFromFile(path);
                Assert.Equal(0, control.PageCount);
                var error = Assert.Throws<FileNotFoundException>(() => control.LoadFromFile(path, FileType.Word, null));
                Assert.Equal(path, error.Message);
            }
            using (var viewer = new DocumentViewer())
            {
                var error = Assert.Throws<FileNotFoundException>(() => viewer.LoadFromFile(path));
                Assert.Equal("Cannot able to locate the specified file", error.Message);
            }
        }

        [Fact]
        public void AnXpsFileIsOnlyASaveFormat()
        {
            string path = TempFile(".xps");
            File.WriteAllText(path, "xps");
            using (var viewer = new DocumentViewer())
            {
                var error = Assert.Throws<Exception>(() => viewer.LoadFromFile(path));
                Assert.Equal("UnKnown file types", error.Message);
            }
        }

        [Theory]
        [InlineData(".XLSX", FileType.Excel)]
        [InlineData(".xls", FileType.Excel)]
        [InlineData(".pptx", FileType.Ppt)]
        [InlineData(".docx", FileType.Word)]
        [InlineData(".rtf", FileType.Word)]
        [InlineData(".pdf", FileType.PDF)]
        [InlineData(".xps", FileType.XPS)]
        [InlineData(".txt", FileType.UnKnow)]
        [InlineData("", FileType.UnKnow)]
        public void FileTypeComesFromTheExtension(string extension, FileType expected)
        {
            Assert.Equal(expected, DocumentViewer.GetFileTypeFromExtension(extension));
        }

        static Stream Package(string part)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                zip.CreateEntry(part);
            stream.Position = 0;
            return stream;
        }

        static Stream CompoundFile(string streamName)
        {
            var stream = new MemoryStream();
            using (var root = OpenMcdf.RootStorage.Create(stream, OpenMcdf.Version.V3, OpenMcdf.StorageModeFlags.LeaveOpen))
                using (var entry = root.CreateStream(streamName))
                    entry.Write(new byte[] { 1, 2, 3 }, 0, 3);
            stream.Position = 0;
            return stream;
        }

        static FileType Detect(Stream stream, out object format)
        {
            format = WelriTec.FileFormat.Auto;
            using (var viewer = new DocumentViewer())
                return viewer.DetectFileType(stream, ref format);
        }

        [Fact]
        public void FileTypeComesFromTheContent()
        {
            object format;
            Assert.Equal(FileType.PDF, Detect(new MemoryStream(System.Text.Encoding.ASCII.GetBytes("%PDF-1.5\n%")), out format));
            Assert.Equal(FileType.Word, Detect(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(@"{\rtf1\ansi}")), out format));
            Assert.Equal(WelriTec.FileFormat.Rtf, format);
            Assert.Equal(FileType.Excel, Detect(Package("xl/workbook.xml"), out format));
            Assert.Equal(MellaRio.ExcelVersion.Version2007, format);
            Assert.Equal(FileType.Excel, Detect(Package("xl/workbook.bin"), out format));
            Assert.Equal(MellaRio.ExcelVersion.Version2010, format);
            Assert.Equal(FileType.Ppt, Detect(Package("ppt/presentation.xml"), out format));
            Assert.Equal(FileType.Word, Detect(Package("word/document.xml"), out format));
            Assert.Equal(FileType.UnKnow, Detect(Package("content.xml"), out format));
            Assert.Equal(FileType.Excel, Detect(CompoundFile("Workbook"), out format));
            Assert.Equal(MellaRio.ExcelVersion.Version97to2003, format);
            Assert.Equal(FileType.Word, Detect(CompoundFile("WordDocument"), out format));
            Assert.Equal(WelriTec.FileFormat.Doc, format);
            Assert.Equal(FileType.Ppt, Detect(CompoundFile("PowerPoint Document"), out format));
        }

        [Fact]
        public void SavingIsRefusedForOtherFormatsAndEmptyNames()
        {
            using (var viewer = new DocumentViewer())
            {
                Assert.Throws<ArgumentNullException>(() => viewer.SaveToFile(""));
                Assert.Throws<ArgumentException>(() => viewer.SaveToFile(TempFile(".docx")));
                Assert.Throws<ArgumentNullException>(() => viewer.SaveToStream(null, FileType.PDF));
                Assert.Throws<ArgumentException>(() => viewer.SaveToStream(new MemoryStream(), FileType.Word));
            }
            using (var control = new Spire.OfficobvoVia.Forms.OfficobvoVia())
            {
                Assert.Throws<ArgumentNullException>(() => control.SaveToStream(null, FileType.PDF));
                var error = Assert.Throws<Exception>(() => control.LoadFromStream(new MemoryStream()));
                Assert.Equal("Stream cannot be read", error.Message);
            }
        }

        [Fact]
        public void TheViewerStaysInEvaluation()
        {
            System.ComponentModel.License license;
            System.ComponentModel.LicenseManager.IsValid(typeof(DocumentViewer), null, out license);
            Assert.Equal(Spire.License.LicenseType.Invalid, DocumentViewer.GetLicenseType(license));
        }
    }
}
