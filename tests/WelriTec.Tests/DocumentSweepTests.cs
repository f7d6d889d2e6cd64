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
            Document doc = new Document();
            Section section = doc.AddSection();
            section.AddParagraph().AppendText("Text.");
            section.AddParagraph().AppendPicture(new Bitmap(8, 8));
            Assert.Equal(1, doc.PageCount);
            Assert.Single(doc.SaveToImages(ImageType.Bitmap));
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
        public void LoadingADamagedDocxFailsWithTheArchiveError()
        {
            MemoryStream damaged = new MemoryStream(new byte[] { 0x50, 0x4b, 3, 4, 1, 2, 3, 4, 5, 6, 7 });
            Exception error = Assert.ThrowsAny<Exception>(() => new Document().LoadFromStream(damaged, FileFormat.Docx));
            Assert.Equal("ArchiveException", error.GetType().Name);
        }
    }
}
