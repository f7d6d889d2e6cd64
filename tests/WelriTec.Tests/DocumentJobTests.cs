using System;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Xunit;

namespace WelriTec.Tests
{
    public class DocumentJobTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "welritec-tests-" + Guid.NewGuid().ToString("N"));

        public DocumentJobTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        static Document TwoSections()
        {
            Document doc = new Document();
            Section first = doc.AddSection();
            first.HeadersFooters.Header.AddParagraph().AppendText("Header one");
            first.AddParagraph().AppendText("Hello world.");
            Table table = first.AddTable(true);
            table.ResetCells(1, 2);
            table.Rows[0].Cells[0].AddParagraph().AppendText("A1");
            table.Rows[0].Cells[1].AddParagraph().AppendText("B1");
            first.AddParagraph().AppendBreak(BreakType.PageBreak);
            doc.AddSection().AddParagraph().AppendText("Second section.");
            return doc;
        }

        [Fact]
        public void TextSavedAndLoadedBackKeepsTheText()
        {
            string path = Path.Combine(dir, "a.txt");
            TwoSections().SaveToFile(path, FileFormat.Txt);
            Document loaded = new Document();
            loaded.LoadFromFile(path);
            Assert.Contains("Hello world.", loaded.GetText());
            Assert.Contains("A1", loaded.GetText());
            Assert.Contains("Second section.", loaded.GetText());
        }

        [Fact]
        public void RtfSaveOfPlainParagraphsWritesTheirText()
        {
            // A document made in code has no Normal style; its paragraphs take the built-in one (RtfExporter borders).
            string path = Path.Combine(dir, "a.rtf");
            TwoSections().SaveToFile(path, FileFormat.Rtf);
            string rtf = File.ReadAllText(path);
            Assert.Contains("Header one", rtf);
            Assert.Contains("Hello world.", rtf);
            Assert.Contains("B1", rtf);
        }

        [Fact]
        public void MailMergeFillsTheFields()
        {
            Document doc = new Document();
            Paragraph paragraph = doc.AddSection().AddParagraph();
            paragraph.AppendText("Name: ");
            paragraph.AppendField("Name", FieldType.FieldMergeField);
            doc.MailMerge.Execute(new[] { "Name" }, new[] { "Alice" });
            Assert.Contains("Name: Alice", doc.GetText());
        }

        [Fact]
        public void FindAndHighlightMarksOnlyTheWord()
        {
            Document doc = TwoSections();
            TextSelection[] found = doc.FindAllString("world", false, true);
            Assert.Single(found);
            found[0].GetAsOneRange().CharacterFormat.HighlightColor = Color.Yellow;
            TextRange range = (TextRange)doc.Sections[0].Paragraphs[0].ChildObjects[1];
            Assert.Equal("world", range.Text);
            Assert.Equal(Color.Yellow.ToArgb(), range.CharacterFormat.HighlightColor.ToArgb());
        }

        [Fact]
        public void LoadingAMissingFileFails()
        {
            Assert.Throws<FileNotFoundException>(() => new Document().LoadFromFile(Path.Combine(dir, "missing.docx")));
        }
    }
}
