using System.Drawing;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Makes the pen of a known colour and stores it in the cache under that colour, so the
        /// getters hand out one pen per colour. Called by the getters while they hold the cache lock.
        /// </summary>
        private static PdfPen CreatePen(KnownColor name)
        {
            PdfPen pen = new PdfPen(new PdfRGBColor(Color.FromKnownColor(name)));
            penCache[name] = pen;
            return pen;
        }
    }
}
