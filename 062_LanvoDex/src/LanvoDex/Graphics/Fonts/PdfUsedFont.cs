// A font used on a page of a loaded document, as PdfDocumentBase.GetUsedFonts builds them for PdfDocument.UsedFonts
// (new PdfUsedFont(font, page) for each font of each loaded page); held by no folder, written from that caller.
namespace LanvoDex.Graphics.Fonts
{
    public class PdfUsedFont
    {
        private readonly PdfFontBase font;
        private readonly PdfPageWidget page;

        internal PdfUsedFont(PdfFontBase font, PdfPageWidget page)
        {
            this.font = font;
            this.page = page;
        }
    }
}
