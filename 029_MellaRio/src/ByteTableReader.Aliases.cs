// ByteTableReader (sorted int-keyed table) under the names the FontRegistry rendering calls it by;
// each is the member its twin statement in the XlsWorkbookLoader rendering calls (see the global aliases of the FontRegistry rendering).
internal partial class ByteTableReader
{
    // FontRegistry.BuildGlyphTable table.abbs(code, glyph) = XlsWorkbookLoader.ReadIndexTable table.abeh(code, glyph)
    internal void abbs(int key, object value) { Add(key, value); }
    // FontRegistry.SaveSubset glyphs.abbv() = XlsWorkbookLoader.WriteWorkbook exportFontInfo.abek()
    internal int abbv() { return Count; }
}
