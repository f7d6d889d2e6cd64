// The PDF-to-HTML conversion settings (held by no folder), written from its callers: PdfDocumentBase.SaveToHtml sets
// IsEmbedImage/SplitHtmlNumber from ConvertOptions; the converters read SplitHtmlNumber (pages per HTML file) and the
// HTML writers' options read IsEmbedImage (images written into the page rather than beside it).
namespace LanvoDex.Implementation.Exporting.PdfToHtml
{
    internal class PdfToHtmlParameter
    {
        private bool isEmbedImage;

        private int splitHtmlNumber;

        internal bool IsEmbedImage
        {
            get { return isEmbedImage; }
            set { isEmbedImage = value; }
        }

        internal int SplitHtmlNumber
        {
            get { return splitHtmlNumber; }
            set { splitHtmlNumber = value; }
        }
    }
}
