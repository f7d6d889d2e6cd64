// Written from its callers (the repeats they stand for are out, see the project file): more types of the
// FontRegistry font rendering that stand in the XlsWorkbookLoader rendering under other names, by
// the twin statements (as the other aliases of the FontRegistry rendering, BinaryStreamReader2 = EndianReader among them).
// The table directory entry FileHeader2 is PackageHeader: the same fields in the same order (Signature, Version = checksum,
// Length = PackageHeader.Revision = offset, Checksum = PackageHeader.Length = length), Write and ComputeChecksum;
// FontRegistry.ReadTable/WriteTable/CopyTable = XlsWorkbookLoader.ReadStreamBytes/StoreStream/CopyStreamToBuffer,
// WorkbookWriter.2.ReadOffsets = RecordStreamWriter2.ReadOffsets, TextMetrics.LoadGlyphOutline CmapTable()/KernTable() =
// TextMeasurer.ReadGlyphBounds Layout/Preview.
global using FileHeader2 = global::PackageHeader;
// The device-metrics table (hdmx): FontRegistry.CreateMetrics metrics.LookupIndex(new LookupIndex(reader, GetTable(..),
// metrics.GlyphMapper().Count + 1)) = XlsWorkbookLoader.BuildWorksheet fontInfo.KerningData = new EntryTable(mPackage,
// FindStreamEntry(KERNING_ENTRY), fontInfo.GlyphMap.Count + 1); TextMetrics.FindLookupValue = TextMeasurer.LookupAdvance
// (lookup.ycq = table.Entries, one LookupSubtable = one ByteRun: ahqx = ahtk pixel size, ahqz = ahtm widths).
global using LookupIndex = global::EntryTable;
global using LookupSubtable = global::ByteRun;
// The CFF top-dictionary probe: FontRegistry.CreateMetrics new SheetReader4(reader).HasResult() = XlsWorkbookLoader.
// BuildWorksheet new RecordTableLoader(mPackage).HasCurrent(), statement by statement (ReadBOF = SkipHeader, m_wsReader =
// recordReader, m_BOFStart = recordTable, RecordTableReader.ReadTable = TokenStreamParser.ReadRecords, m_records = cursor).
global using SheetReader4 = global::RecordTableLoader;
// The 'hhea' and 'maxp' table readers (HeaderRecord.2.cs and FormatRecord.2.cs are out as repeats): FontRegistry
// header = new FontHeadTable(reader) / format = new MaxProfileTable(reader) = XlsWorkbookLoader.CreateLayout/CreateStyles
// mFont = new FixedRecord(mPackage) / mFormat = new CellStyleTable(mPackage); the same fields in the same order (FontHeadTable
// left..flags = FixedRecord Value1..Value16: CreateMetrics header.left/top/right/rowCount/Atan2(horizontalAlignment, lastRow) =
// BuildWorksheet mFont.Value1/2/3/4/Atan2(Value9, Value8); MaxProfileTable Version = CellStyleTable Length: SaveSubset
// format.Version/header.flags = glyphCount = WriteWorkbook mFormat.Length/mFont.Value16 = faceIndex), ToStream = ToMemoryStream.
global using FontHeadTable = global::FixedRecord;
global using MaxProfileTable = global::CellStyleTable;
// The 'post' table reader (CompressedStringTable.cs is out as a repeat): FontRegistry stringTable = new
// CompressedStringTable(reader) = XlsWorkbookLoader mStyle = new LzwStringTable(mPackage); the same fields, reads, writes and
// Remap in the same order (Version..NameIndices/Names = ContentType..Indices/Strings); SaveSubset stringTable.Read(glyphs) =
// WriteWorkbook mStyle.Load(exportFontInfo), aobp/stringTable.SerializeToStream() = mTable/mStyle.SerializeToStream().
global using CompressedStringTable = global::LzwStringTable;
