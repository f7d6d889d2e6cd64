/// <summary>
/// Pairs a BarGlyph with a float scale in two public, mutable fields.
/// </summary>
internal class GlyphScale
{
    public BarGlyph Glyph;
    public float Scale;

    public GlyphScale(BarGlyph glyph, float scale)
    {
        this.Glyph = glyph;
        this.Scale = scale;
    }
}
