// ByteTableReader (sorted int-keyed table) under the names the FontRegistry rendering calls it by (session 32 MR285);
// each is the member its twin statement in the XlsWorkbookLoader rendering calls (see Gaps/RenamedTypes.MR285.cs).
internal partial class ByteTableReader
{
    // FontRegistry.BuildGlyphTable table.abbs(code, glyph) = XlsWorkbookLoader.ReadIndexTable table.abeh(code, glyph)
    internal void abbs(int key, object value) { Add(key, value); }
    // RecordTable4.2.BuildLookup/LookupPages abbv()/abbv(i)/abby(i) = RecordTable5.BuildIndex abek()/abek(i)/aben(i)
    internal int abbv() { return Count; }
    internal object abbv(int index) { return ValueAt(index); }
    internal int abby(int index) { return KeyAt(index); }
    // CompressedStringTable.Remap GlyphCount()/OldIndex(i)/NewIndex(i) = LzwStringTable.Remap Count/GetSourceIndex(i)/GetTargetIndex(i)
    internal int GlyphCount() { return Count; }
    internal int OldIndex(int index) { return KeyAt(index); }
    internal int NewIndex(int index) { return (int)ValueAt(index); }
    // WorkbookWriter.2 Invert/CopyGlyphs GetCount()/GetKey(i)/GetByIndex(i) = RecordStreamWriter2.CopyTable/CopyRecords abek()/aben(i)/abek(i)
    internal int GetCount() { return Count; }
    internal int GetKey(int index) { return KeyAt(index); }
    internal object GetByIndex(int index) { return ValueAt(index); }
}
