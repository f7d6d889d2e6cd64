// 024's names of the TrueType glyph map (024 FontInfo.GlyphMap and CmapSubtable.BuildFontFace, there typed FontFace; the
// compiled class is 015 HandlerRegistry, 062's copy sprᩤ). By the twins 062 FontMetrics (FontInfo's copy: GetGlyph(code) for
// widths/glyph ids/kerning, FindGlyph(c) tested for null) and 062 CharMapTable.BuildMapping (ᜀ(entry) add, ᜁ(entry) when the
// entry's glyph id is 0): wvq(code) = GetOrDefault, wvo(code) = this[code] (null when absent), wvp(entry) = Register,
// wvq(entry) = Fallback.
internal static class HandlerRegistryNames
{
    internal static Spacing2 wvq(this HandlerRegistry map, int code)
    {
        return map.GetOrDefault(code);
    }

    internal static Spacing2 wvo(this HandlerRegistry map, int code)
    {
        return map[code];
    }

    internal static void wvp(this HandlerRegistry map, Spacing2 entry)
    {
        map.Register(entry);
    }

    internal static void wvq(this HandlerRegistry map, Spacing2 entry)
    {
        map.Fallback = entry;
    }
}
