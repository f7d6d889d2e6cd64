// Written from its callers (src/BinaryStreamReader2.cs is out as a repeat): types of the
// FontRegistry font rendering that stand in the XlsWorkbookLoader rendering under other names, by the twin statements.
// The big-endian reader BinaryStreamReader2 is EndianReader: the same members in the same order (Source = BaseStream,
// ReadInt, ReadUInt, ReadShort, ReadUShort, ReadByte, ReadBytes, ReadChars); XlsWorkbookLoader reads with EndianReader
// (mPackage) where FontRegistry reads with it (reader).
global using BinaryStreamReader2 = global::EndianReader;
// The 'head' table reader: FontRegistry summary = new DocumentSummary(reader) / XlsWorkbookLoader mCalc = new
// WorkbookHeader(mPackage); FontRegistry.CreateMetrics = XlsWorkbookLoader.BuildWorksheet statement by statement
// (aqxc..aqxl are WorkbookHeader's fields Version..Descent in declaration order).
global using DocumentSummary = global::WorkbookHeader;
// The 'OS/2' table reader: FontRegistry fontFile = new FontFile(reader) / XlsWorkbookLoader mWin1 = new FontRecord(mPackage);
// metrics.FontSource(fontFile) = fontInfo.FontFile = mWin1 (oyv..ozy are FontRecord's fields Underline..Descender in order).
global using FontFile = global::FontRecord;
