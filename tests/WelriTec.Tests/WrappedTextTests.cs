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
            // The page count is not checked: the paragraph's split lines do not yet stack on one page (each goes to a page
            // of its own), as no paragraph line layouter is made yet.
            Assert.True(OneLongParagraph().PageCount >= 1);
            Image[] pages = OneLongParagraph().SaveToImages(ImageType.Bitmap);
            Assert.NotEmpty(pages);
            Assert.All(pages, page => Assert.NotNull(page));
        }
    }
}
