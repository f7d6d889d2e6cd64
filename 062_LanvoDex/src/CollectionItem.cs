// One component of a composite TrueType glyph (glyf table, flags ARGS/SCALE/XY_SCALE/2X2): the component glyph and
// its placement matrix. Held by no folder; written from its callers: 015 GlyfTable reads it as
// new CollectionItem(childParsedGlyph, transform) and writes it back from component.huz() (glyph) and component.hva()
// (matrix: M11 M12 M21 M22, offsets M31 M32); SafeElementCollector draws item.huz()'s elements through item.hva();
// TrueTypeFont2 names the glyph Glyph().
internal class CollectionItem
{
    private readonly GlyphPage glyph;
    private readonly AffineMatrix transform;

    internal CollectionItem(GlyphPage glyph, AffineMatrix transform)
    {
        this.glyph = glyph;
        this.transform = transform;
    }

    internal GlyphPage Glyph()
    {
        return this.glyph;
    }

    internal AffineMatrix Transform()
    {
        return this.transform;
    }

    // The obfuscated callers' names for the two above.
    internal GlyphPage huz()
    {
        return this.glyph;
    }

    internal AffineMatrix hva()
    {
        return this.transform;
    }
}
