// ByteTableReader (sorted int-keyed table) under the names the FontRegistry rendering calls it by (session 32 MR285);
// each is the member its twin statement in the XlsWorkbookLoader rendering calls (see Gaps/RenamedTypes.MR285.cs).
internal partial class ByteTableReader
{
    // FontRegistry.BuildGlyphTable table.abbs(code, glyph) = XlsWorkbookLoader.ReadIndexTable table.abeh(code, glyph)
    internal void abbs(int key, object value) { Add(key, value); }
    // FontRegistry.SaveSubset glyphs.abbv() = XlsWorkbookLoader.WriteWorkbook exportFontInfo.abek()
    internal int abbv() { return Count; }
}
