// The glyph cell and glyph list interfaces of 015 FontLayout/IDocumentNode (held nowhere): a text node's Image lists its glyphs
// (FontLayout.GlyphEnumerable, enumerated by FontLayout's width/height sums) and GetGlyph(index) returns one (FontLayout.Glyph):
// its character code, advance Width, Height and the glyph box (Color, a Thickness). Only the members the callers use.
using System.Collections;

internal interface IGlyphCollection : IEnumerable
{
}

internal interface IGlyphCell
{
    int Code { get; }

    double Width { get; }

    double Height { get; }

    Thickness Color { get; }
}
