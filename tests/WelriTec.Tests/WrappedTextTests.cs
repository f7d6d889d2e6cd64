using System.Drawing;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using Xunit;

namespace WelriTec.Tests
{
    public class WrappedTextTests
    {
        static Document OneLongParagraph()
        {
            Document doc = new Document();
            doc.AddSection().AddParagraph().AppendText(string.Join(" ", Enumerable.Repeat("word", 60)));
            return doc;
        }

        [Fact]
        public void ParagraphLongerThanALineLaysOut()
        {
            // The paragraph layouter stacks the wrapped lines: 60 words take a few lines of one page.
            Assert.Equal(1, OneLongParagraph().PageCount);
            Image[] pages = OneLongParagraph().SaveToImages(ImageType.Bitmap);
            Assert.NotEmpty(pages);
            Assert.All(pages, page => Assert.NotNull(page));
        }

        [Fact]
        public void PageBreakInsideAParagraphStartsAPage()
        {
            // The text after the break goes on to the second page.
            Document doc = new Document();
            Paragraph paragraph = doc.AddSection().AddParagraph();
            paragraph.AppendText("Before the break.");
            paragraph.AppendBreak(BreakType.PageBreak);
            paragraph.AppendText("After the break.");
            Assert.Equal(2, doc.PageCount);
            Assert.Equal(2, doc.SaveToImages(ImageType.Bitmap).Length);
        }
    }
}
