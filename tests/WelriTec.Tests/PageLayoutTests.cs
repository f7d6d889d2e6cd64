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
            Image[] pages = OneLine().SaveToImages(ImageType.Bitmap);
            Assert.Single(pages);
            Assert.NotNull(pages[0]);
            // A Letter page, 612 x 792 points, at the unit converter's 96 dpi.
            Assert.Equal(new Size(816, 1056), pages[0].Size);
            // The line's text is drawn: dark pixels at the top left of the body (libgdiplus puts text at the point values in pixels).
            Bitmap page = (Bitmap)pages[0];
            bool dark = false;
            for (int y = 60; y < 120 && !dark; y++)
                for (int x = 100; x < 140 && !dark; x++)
                    dark = page.GetPixel(x, y).GetBrightness() < 0.5f;
            Assert.True(dark);
        }
    }
}
