using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using Xunit;

namespace WelriTec.Tests
{
    public class TableLayoutTests
    {
        static Document OneTable()
        {
            Document doc = new Document();
            Section section = doc.AddSection();
            section.AddParagraph().AppendText("Before the table.");
            Table table = section.AddTable(true);
            table.ResetCells(1, 2);
            table.Rows[0].Cells[0].AddParagraph().AppendText("A1");
            table.Rows[0].Cells[1].AddParagraph().AppendText("B1");
            section.AddParagraph().AppendText("After the table.");
            return doc;
        }

        [Fact]
        public void TableDocumentLaysOutToOnePage()
        {
            Assert.Equal(1, OneTable().PageCount);
            Image[] pages = OneTable().SaveToImages(ImageType.Bitmap);
            Assert.Single(pages);
            Assert.NotNull(pages[0]);
        }
    }
}
