// Written from its callers: another name under which the font-subset code names a type that stands once.
// The sorted int-keyed table (old -> new glyph ids, char code -> glyph) of the FontRegistry rendering (FontRegistry,
// TextMetrics, CompressedStringTable, WorkbookWriter.2, RecordTable4.2) is ByteTableReader, which the twin rendering
// (XlsWorkbookLoader, TextMeasurer, LzwStringTable, RecordStreamWriter2, RecordTable5) holds at the same statements:
// FontRegistry.BuildGlyphTable = XlsWorkbookLoader.ReadIndexTable, CompressedStringTable.Remap = LzwStringTable.Remap,
// WorkbookWriter.2.CopyGlyphs = RecordStreamWriter2.CopyRecords, RecordTable4.2.BuildLookup = RecordTable5.BuildIndex.
global using GlyphVisitor = global::ByteTableReader;
// The glyph outline collector both renderings scale glyph points into (DpiConverter.Converter / ScaleHolder.Scaler(), made
// with 1024f / size) is RelativePath: constructor (float scale) and AddPoint(x, y, onCurve, endOfContour), which
// WorkbookWriter.2.ReadSimpleGlyph calls by that name at the statement where RecordStreamWriter2.ReadSimple calls aqyy.
global using spr750 = global::RelativePath;
