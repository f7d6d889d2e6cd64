// Written from its caller 062 PageRenderer4.BuildText (the same step as 024 RenderCanvas.BuildText): the per-glyph spacing of a clipped text run (GlyphLayout = PathGeometry2), held on its text element.
using System.Collections.Generic;

internal partial class PathGeometry2
{
    // The glyph a span names; the renderer passes none (the text element keeps its own glyphs).
    internal class Glyph
    {
    }

    // One glyph's advance and its x/y offset from the pen position.
    internal class Span
    {
        public Glyph Glyph;
        public float Advance;
        public float OffsetX;
        public float OffsetY;
    }

    internal class Builder
    {
        private readonly List<Span> spans = new List<Span>();

        public void AddSpan(Glyph glyph, float advance, float offsetX, float offsetY)
        {
            Span span = new Span();
            span.Glyph = glyph;
            span.Advance = advance;
            span.OffsetX = offsetX;
            span.OffsetY = offsetY;
            spans.Add(span);
        }

        public Span[] Build()
        {
            return spans.ToArray();
        }
    }
}

internal partial class TextElement5
{
    private PathGeometry2.Span[] glyphs;

    public PathGeometry2.Span[] Glyphs()
    {
        return glyphs;
    }

    public void SetGlyphs(PathGeometry2.Span[] value)
    {
        glyphs = value;
    }
}
