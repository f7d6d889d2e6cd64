// The simple font's code <-> glyph-name map interface 015 GlyphEncoding2 implements (held nowhere; the 015/024 font programs'
// GlyphMap() return it, in files not built): the members GlyphEncoding2 declares under its "IGlyphMap Members" regions - the
// code-to-name table, the glyph-name list source, and the name-to-code table built from it.
using System.Collections;

internal interface IGlyphMap
{
    NamedActionTable2 Mapping { get; }

    GlyphEncoding Source { get; set; }

    Hashtable GetNameTable();
}
