using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using Xunit;

namespace WelriTec.Tests
{
    public class PageBreakTests
    {
        static Document WithPageBreak()
        {
            Document doc = new Document();
            Section section = doc.AddSection();
            section.AddParagraph().AppendText("Page one.");
            section.AddParagraph().AppendBreak(BreakType.PageBreak);
            section.AddParagraph().AppendText("Page two.");
            return doc;
        }

        static Document WithTwoSections()
        {
            // The second section starts on a new page (the default section break).
            Document doc = new Document();
            doc.AddSection().AddParagraph().AppendText("First section.");
            doc.AddSection().AddParagraph().AppendText("Second section.");
            return doc;
        }

        [Fact]
        public void PageBreaksAndNewPageSectionsStartNewPages()
        {
            Assert.Equal(2, WithPageBreak().PageCount);
            Assert.Equal(2, WithTwoSections().PageCount);
            Image[] pages = WithPageBreak().SaveToImages(ImageType.Bitmap);
            Assert.Equal(2, pages.Length);
            Assert.All(pages, page => Assert.NotNull(page));
            Assert.Equal(2, WithTwoSections().SaveToImages(ImageType.Bitmap).Length);
        }
    }
}
