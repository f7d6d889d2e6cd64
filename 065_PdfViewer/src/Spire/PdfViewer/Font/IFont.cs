/*
 * Exposes font metrics and glyph lookup: a character maps to a glyph id, which then fetches its
 * outline; instances are disposable.
 */
namespace Spire.PdfViewer.Font
{
    public interface IFont : System.IDisposable
    {
        OutlineGlyph GetGlyph(int glyphId, float width);

        int GetGlyphId(char charCode);

        string Name { get; }

        float PixelHeight { get; set; }

        float PixelWidth { get; set; }

        float LineGap { get; }

        float Ascender { get; }

        float Descender { get; }
    }
}
