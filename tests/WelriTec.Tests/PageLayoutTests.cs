using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using Xunit;

namespace WelriTec.Tests
{
    public class PageLayoutTests
    {
        static Document OneLine()
        {
            Document doc = new Document();
            doc.AddSection().AddParagraph().AppendText("Just one line.");
            return doc;
        }

        [Fact]
        public void OneLineDocumentLaysOutToOnePage()
        {
            Assert.Equal(1, OneLine().PageCount);
        }

        [Fact]
        public void OneLineDocumentSavesToOnePageImage()
        {
            // The image's pixel size is not checked: under Mono, libgdiplus lacks GdipTransformPoints, so the unit converter
            // reads a resolution of 1 dpi and the page comes out 8 x 11 pixels.
            Image[] pages = OneLine().SaveToImages(ImageType.Bitmap);
            Assert.Single(pages);
            Assert.NotNull(pages[0]);
        }
    }
}
