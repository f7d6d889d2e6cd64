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

        // The same factory under the names the getter files (PdfPens.DarkOrangeToFloralWhite .. PdfPens.SiennaToWheat) call it by.
        private static PdfPen GetPen(KnownColor name) { return CreatePen(name); }
        private static PdfPen Create(KnownColor name) { return CreatePen(name); }
        private static PdfPen GetDefaultPen(KnownColor name) { return CreatePen(name); }
        private static PdfPen GetPensFromKnownColor(KnownColor name) { return CreatePen(name); }
        private static PdfPen ᜀ(KnownColor name) { return CreatePen(name); }
    }
}
