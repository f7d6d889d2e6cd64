/*
 * Font contract that maps a character to a glyph id with GetGlyphId and then fetches that glyph's
 * outline at a width; implementations must be disposed.
 */
using System;

namespace LanvoDex.General.Render.Font.TrueTypeFont
{
    public interface IFont : IDisposable

    {
        OutlineGlyph GetGlyph(int glyphId, float width);

        int GetGlyphId(char charCode);
        string Name { get; }
        float PixelHeight { get;set; }
        float PixelWidth { get; set; }
        float LineGap { get; }
        float Ascender { get; }
        float Descender { get; }
       
    }
}
