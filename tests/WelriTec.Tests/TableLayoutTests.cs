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

        static Document LongTable()
        {
            Document doc = new Document();
            Section section = doc.AddSection();
            Table table = section.AddTable(true);
            table.ResetCells(80, 2);
            for (int r = 0; r < 80; r++)
            {
                table.Rows[r].Cells[0].AddParagraph().AppendText("A" + r);
                table.Rows[r].Cells[1].AddParagraph().AppendText("B" + r);
            }
            return doc;
        }

        [Fact]
        public void LongTableContinuesOnTheNextPages()
        {
            int pageCount = LongTable().PageCount;
            Assert.True(pageCount > 1);
            Image[] pages = LongTable().SaveToImages(ImageType.Bitmap);
            Assert.Equal(pageCount, pages.Length);
            Assert.All(pages, page => Assert.NotNull(page));
        }
    }
}
