using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Reporting;
using Xunit;

namespace WelriTec.Tests
{
    // Jobs that run end to end, one test each.
    public class DocumentSweepTests
    {
        static Document GroupTemplate(string prefix)
        {
            Document doc = new Document();
            Section section = doc.AddSection();
            section.AddParagraph().AppendField(prefix + "Start:Customer", FieldType.FieldMergeField);
            Paragraph paragraph = section.AddParagraph();
            paragraph.AppendText("Name: ");
            paragraph.AppendField("Name", FieldType.FieldMergeField);
            section.AddParagraph().AppendField(prefix + "End:Customer", FieldType.FieldMergeField);
            return doc;
        }

        static DataTable TwoCustomers()
        {
            DataTable table = new DataTable("Customer");
            table.Columns.Add("Name");
            table.Rows.Add("Alice");
            table.Rows.Add("Bob");
            return table;
        }

        [Fact]
        public void MailMergeGroupRepeatsOncePerRecordAndRaisesTheMergeFieldEvent()
        {
            Document doc = GroupTemplate("Group");
            List<int> rows = new List<int>();
            doc.MailMerge.MergeField += (sender, args) => rows.Add(args.RowIndex);
            doc.MailMerge.ExecuteGroup(new MailMergeDataTable("Customer", TwoCustomers().Rows));
            string text = doc.GetText();
            Assert.Contains("Name: Alice", text);
            Assert.Contains("Name: Bob", text);
            Assert.Equal(new[] { 0, 1 }, rows.ToArray());
        }

        [Fact]
        public void NestedMailMergeFillsTheRegionFromTheDataSet()
        {
            Document doc = GroupTemplate("Table");
            DataSet data = new DataSet();
            data.Tables.Add(TwoCustomers());
            doc.MailMerge.ExecuteWidthNestedRegion(data, new List<DictionaryEntry> { new DictionaryEntry("Customer", string.Empty) });
            Assert.Contains("Name: Alice", doc.GetText());
            Assert.Contains("Name: Bob", doc.GetText());
        }

        [Fact]
        public void FormFieldsAreCreatedAndFilled()
        {
            Document doc = new Document();
            Section section = doc.AddSection();
            Paragraph paragraph = section.AddParagraph();
            TextFormField text = (TextFormField)paragraph.AppendField("Name", FieldType.FieldFormTextInput);
            DropDownFormField list = (DropDownFormField)paragraph.AppendField("Country", FieldType.FieldFormDropDown);
            list.DropDownItems.Add("A");
            list.DropDownItems.Add("B");
            CheckBoxFormField check = (CheckBoxFormField)paragraph.AppendField("Ok", FieldType.FieldFormCheckBox);
            Assert.Equal(3, section.Body.FormFields.Count);
            text.Text = "Alice";
            list.DropDownSelectedIndex = 1;
            check.Checked = true;
            Assert.Contains("Alice", doc.GetText());
            Assert.Equal(1, list.DropDownSelectedIndex);
            Assert.True(check.Checked);
        }

        [Fact]
        public void TextSavedToAStreamLoadsBackFromIt()
        {
            Document doc = new Document();
            doc.AddSection().AddParagraph().AppendText("Hello stream.");
            MemoryStream stream = new MemoryStream();
            doc.SaveToStream(stream, FileFormat.Txt);
            stream.Position = 0;
            Document loaded = new Document();
            loaded.LoadFromStream(stream, FileFormat.Txt);
            Assert.Contains("Hello stream.", loaded.GetText());
        }

        [Fact]
        public void PictureDocumentRendersOnePage()
        {
            Bitmap red = new Bitmap(24, 12);
            using (Graphics graphics = Graphics.FromImage(red))
                graphics.Clear(Color.Red);
            Document doc = new Document();
            Section section = doc.AddSection();
            section.AddParagraph().AppendText("Text.");
            section.AddParagraph().AppendPicture(red);
            Assert.Equal(1, doc.PageCount);
            // The picture is drawn at its place and size: from the left margin (72 points, 96 pixels) on the second line (from
            // 87 points, 116 pixels), 18 x 9 points (24 x 12 pixels); a second rendering draws it again.
            for (int pass = 0; pass < 2; pass++)
            {
                Image[] pages = doc.SaveToImages(ImageType.Bitmap);
                Assert.Single(pages);
                Bitmap page = (Bitmap)pages[0];
                Func<int, int, bool> isRed = (x, y) => page.GetPixel(x, y).R > 200 && page.GetPixel(x, y).G < 50;
                Assert.True(isRed(97, 117) && isRed(118, 126));
                Assert.False(isRed(94, 121) || isRed(122, 121) || isRed(107, 114) || isRed(107, 130));
            }
            // A picture taller than the text (48 x 48 pixels, 36 points) sits in its own line, from the line's top (87 points, 116
            // pixels) down to the baseline of the text after it, clear of the line before; the next line starts under it (the red
            // picture from 164 pixels).
            Bitmap blue = new Bitmap(48, 48);
            using (Graphics graphics = Graphics.FromImage(blue))
                graphics.Clear(Color.Blue);
            Document tall = new Document();
            Section tallSection = tall.AddSection();
            tallSection.AddParagraph().AppendText("Text.");
            Paragraph line = tallSection.AddParagraph();
            line.AppendPicture(blue);
            line.AppendText("After.");
            tallSection.AddParagraph().AppendPicture(red);
            Bitmap tallPage = (Bitmap)tall.SaveToImages(ImageType.Bitmap)[0];
            Func<int, int, bool> isBlue = (x, y) => tallPage.GetPixel(x, y).B > 200 && tallPage.GetPixel(x, y).R < 50;
            Func<int, int, bool> isRedUnder = (x, y) => tallPage.GetPixel(x, y).R > 200 && tallPage.GetPixel(x, y).B < 50;
            Assert.True(isBlue(97, 117) && isBlue(142, 162) && isRedUnder(97, 166) && isRedUnder(118, 175));
            Assert.False(isBlue(120, 114) || isBlue(120, 165) || isRedUnder(97, 162));
        }

        [Fact]
        public void TextBoxHeaderAndWatermarkDocumentRendersOnePage()
        {
            // The text box takes its place on the page; its own text is not drawn yet.
            Document doc = new Document();
            Section section = doc.AddSection();
            section.HeadersFooters.Header.AddParagraph().AppendText("Header one");
            section.AddParagraph().AppendText("Text.");
            section.AddParagraph().AppendTextBox(200, 30).Body.AddParagraph().AppendText("In a box");
            TextWatermark watermark = new TextWatermark();
            watermark.Text = "Watermark";
            doc.Watermark = watermark;
            Image[] pages = doc.SaveToImages(ImageType.Bitmap);
            Assert.Single(pages);
            Assert.NotNull(pages[0]);
        }

        [Fact]
        public void EmptyTextWatermarkDocumentRendersOnePage()
        {
            Document doc = new Document();
            doc.AddSection().AddParagraph().AppendText("Text.");
            doc.Watermark = new TextWatermark();
            Image[] pages = doc.SaveToImages(ImageType.Bitmap);
            Assert.Single(pages);
        }

        [Fact]
        public void LoadingADamagedDocxFailsWithTheArchiveError()
        {
            MemoryStream damaged = new MemoryStream(new byte[] { 0x50, 0x4b, 3, 4, 1, 2, 3, 4, 5, 6, 7 });
            Exception error = Assert.ThrowsAny<Exception>(() => new Document().LoadFromStream(damaged, FileFormat.Docx));
            Assert.Equal("ArchiveException", error.GetType().Name);
        }
    }
}
