/*
 * Reads the records for one pivot cache out of a compound document into a PivotCache2. Each of the
 * two entry points finds a container in the document root, looks up the stream named after the
 * cache's SourceId, removes it from the store, and then parses it. Each record is a two-byte code,
 * a two-byte length and a payload. The shared fields recordCode, recordLength and recordData
 * always hold the record being read, and helpers step the reader back two bytes to hand an unread
 * code to their caller. ReadSheet keeps raw records in a list. ReadSheetBody first turns the
 * cache's ExtraRecords into source areas and item tables, then reads header values, fields, items,
 * grouping, formulas and the row table from the stream.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRecordReader2
{
    /// <summary>
    /// Code of the record being read, shared between the read loops and the helpers they call.
    /// </summary>
    private ushort recordCode;
    /// <summary>
    /// Payload length of the last record whose length was read by ReadRecordData or SkipRecord.
    /// ReadCacheRecords compares it with the flagged field count to choose a row layout.
    /// </summary>
    private ushort recordLength;
    /// <summary>
    /// Two-byte scratch buffer passed to every ReadUInt16 call on the reader.
    /// </summary>
    private byte[] header;
    /// <summary>
    /// Bytes of the current record. ReadRawRecord stores them with the header in front, while
    /// ReadRecordData stores the payload only, so offsets differ between the two paths.
    /// </summary>
    private byte[] recordData;
    private PivotCache2 cache;
    /// <summary>
    /// Created afresh over each stream by ReadExtraRecords and ReadCacheStream. All the record
    /// methods then read from it in turn.
    /// </summary>
    private BinaryRecordReader reader;
    private Worksheet2 sheet;
    private RecordParser4 parser;

    internal SheetRecordReader2()
    {
        // The buffer must exist before any read, because each ReadUInt16 call fills these two
        // bytes.
        this.header = new byte[2];
    }

    /// <summary>
    /// Returns without changing the cache or the sheet if either the container or the stream named
    /// after cache.SourceId is missing.
    /// </summary>
    internal void ReadSheet(PivotCache2 cache, Worksheet2 sheet, RecordParser4 parser)
    {
        this.parser = parser;
        CompoundDocument2 document = parser.compoundDocument;
        // The container name comes from RecordTableEnumerator.Decode and is used as returned.
        StreamStore store = document.Root().FindContainer(RecordTableEnumerator.Decode("", 7));
        if (store == null)
        {
            return;
        }
        // Streams are named by the cache's SourceId turned into a string, so that number picks
        // which stream belongs to this cache.
        string name = ValueConverter2.IntegerToTrimmedString(cache.SourceId);
        MemoryStream stream = store.FindStream(name);
        if (stream == null)
        {
            return;
        }
        this.cache = cache;
        // The stream is taken out of the store before it is parsed. The MemoryStream reference
        // kept here is still read afterwards.
        store.Remove(name);
        this.sheet = sheet;
        this.ReadExtraRecords(stream);
    }

    /// <summary>
    /// Collects one byte array per record until code 10, and sets cache.ExtraItems to that list.
    /// Records read with ReadRawRecord keep their header, so the code sits in their first two
    /// bytes.
    /// </summary>
    private void ReadExtraRecords(MemoryStream stream)
    {
        ArrayList records = new ArrayList();
        this.cache.ExtraItems = records;
        this.reader = new BinaryRecordReader(stream);
        while (true)
        {
            // ReadUInt16 consumes the code only. The rest of the record is read by the parser
            // inside ReadRawRecord.
            this.recordCode = this.reader.ReadUInt16(this.header);
            if (this.recordCode == 10)
            {
                break;
            }
            this.ReadRawRecord();
            records.Add(this.recordData);
        }
        // Steps back over the code 10 just read, so the reader is left positioned on that
        // terminating record.
        this.reader.SkipBytes(-2);
    }

    private void ReadRawRecord()
    {
        // Gives the parser the already-consumed code so that RecordData returns the whole record
        // with its header in front.
        this.parser.PrependRecordHeader(this.reader, this.recordCode);
        this.recordData = this.parser.RecordData();
    }

    /// <summary>
    /// The container name differs from ReadSheet's, and the early returns match it.
    /// ResolveSourceAreas runs before the stream is read, so areas and item tables from
    /// ExtraRecords are in place before the header and field records are parsed.
    /// </summary>
    internal void ReadSheetBody(PivotCache2 cache, Worksheet2 sheet, RecordParser4 parser)
    {
        this.parser = parser;
        CompoundDocument2 document = parser.compoundDocument;
        StreamStore store = document.Root().FindContainer(RecordTableEnumerator.Decode("", 8));
        if (store == null)
        {
            return;
        }
        string name = ValueConverter2.IntegerToTrimmedString(cache.SourceId);
        MemoryStream stream = store.FindStream(name);
        if (stream == null)
        {
            return;
        }
        this.cache = cache;
        store.Remove(name);
        this.sheet = sheet;
        this.ResolveSourceAreas();
        this.ReadCacheStream(stream);
    }

    internal string ResolveFilePath(Workbook2 workbook, string path)
    {
        if (path == null)
        {
            return null;
        }
        if (path == "")
        {
            return null;
        }
        StringBuilder builder = new StringBuilder();
        char[] chars = path.ToCharArray();
        // The character is read as its numeric value, so only control codes match 0, 1 and 2 here.
        int kind = chars[0];
        if (kind == 0 || kind == 2)
        {
            return path.Substring(1);
        }
        if (kind != 1)
        {
            return path;
        }
        int index = 1;
        while (index < chars.Length)
        {
            switch ((int) chars[index])
            {
                case 1:
                    // Code 1 takes the next character and, unless it is '@', appends it before the
                    // separator. Either way, index moves past that character.
                    if (chars[index + 1] != '@')
                    {
                        builder.Append(chars[index + 1]);
                        index++;
                        builder.Append(RecordTableEnumerator.Decode("", 13));
                    }
                    else
                    {
                        index++;
                        builder.Append(RecordTableEnumerator.Decode("", 13));
                    }
                    break;
                case 2:
                    // Code 2 adds only the root of the workbook directory, as Path.GetPathRoot
                    // returns it.
                    if (workbook.Directory != null)
                    {
                        builder.Append(Path.GetPathRoot(workbook.Directory));
                    }
                    else
                    {
                        builder.Append(RecordTableEnumerator.Decode("", 13));
                    }
                    break;
                case 3:
                    // Code 3 inserts the whole directory only when nothing has been built yet.
                    // Later in the path it becomes a separator.
                    if (workbook.Directory != null && builder.Length == 0)
                    {
                        builder.Append(workbook.Directory);
                    }
                    else
                    {
                        builder.Append(RecordTableEnumerator.Decode("", 13));
                    }
                    break;
                case 4:
                    if (workbook.Directory == null)
                    {
                        builder.Append(RecordTableEnumerator.Decode("", 13));
                    }
                    else
                    {
                        // Code 4 keeps the directory up to and including its last backslash. If
                        // there is no backslash, or the backslash is the last character, the whole
                        // directory is used.
                        int separator = workbook.Directory.LastIndexOf('\\');
                        if (separator == -1 || separator == workbook.Directory.Length - 1)
                        {
                            builder.Append(workbook.Directory);
                        }
                        else
                        {
                            builder.Append(workbook.Directory.Substring(0, separator + 1));
                        }
                    }
                    break;
                // Code 5 adds nothing.
                case 5:
                    break;
                case 6:
                    if (FormatDetector.PendingKey != null)
                    {
                        builder.Append(FormatDetector.PendingKey);
                    }
                    break;
                case 7:
                    if (FormatDetector.PendingValue != null)
                    {
                        builder.Append(FormatDetector.PendingValue);
                    }
                    break;
                case 8:
                    if (FormatDetector.PendingName != null)
                    {
                        builder.Append(FormatDetector.PendingName);
                    }
                    break;
                default:
                    // An ordinary character right after the leading code 1 puts the workbook
                    // directory in front. A name with no path code therefore resolves against the
                    // directory.
                    if (index == 1 && workbook.Directory != null)
                    {
                        builder.Append(workbook.Directory);
                    }
                    builder.Append(chars[index]);
                    break;
            }
            index++;
        }
        return builder.ToString();
    }

    /// <summary>
    /// The layout is a UInt16 character count, then a flag byte, then the characters; a non-zero
    /// flag means two bytes per character. For example, count 3 with flag 0 reads three ASCII bytes
    /// from offset+3. A count of 0 gives null. A first character with value 2 is removed from the
    /// result.
    /// </summary>
    private string ReadRecordString(byte[] data, int offset)
    {
        int length = BitConverter.ToUInt16(data, offset);
        string text = null;
        if (length == 0)
        {
            return null;
        }
        if (data[offset + 2] != 0)
        {
            text = Encoding.Unicode.GetString(data, offset + 3, length * 2);
        }
        else
        {
            text = Encoding.ASCII.GetString(data, offset + 3, length);
        }
        if (text[0] != 2)
        {
            return text;
        }
        return text.Substring(1);
    }

    /// <summary>
    /// Walks cache.ExtraRecords, which hold full records with the code at offset 0 and the payload
    /// from offset 4. It builds reference tokens for source ranges (81) and named ranges (82), item
    /// tables (208 to 210) and data for cache.Writer (2148). On a normal finish it clears
    /// ExtraRecords and stores the tokens in cache.Areas. The early returns for a missing sheet or
    /// name leave both untouched.
    /// </summary>
    private void ResolveSourceAreas()
    {
        if (this.cache.ExtraRecords == null)
        {
            return;
        }
        // indexSet and nameSet count how many ItemIndexes and ItemNames slots have been filled, so
        // records 209 and 210 fill their arrays in order.
        ArrayList areas = new ArrayList();
        int indexSet = 0;
        int nameSet = 0;
        int position = 0;
        while (position < this.cache.ExtraRecords.Count)
        {
            this.recordData = (byte[]) this.cache.ExtraRecords[position];
            this.recordCode = BitConverter.ToUInt16(this.recordData, 0);
            ushort code = this.recordCode;
            if (code == 81)
            {
                // The sheet name follows the range fields at offset 10. An empty or absent name
                // means the range is on this sheet.
                string sheetName = this.ReadRecordString(this.recordData, 10);
                Worksheet2 sourceSheet;
                if (sheetName == null || sheetName == "")
                {
                    sourceSheet = this.sheet;
                }
                else
                {
                    sourceSheet = this.sheet.Records().FindByName(sheetName);
                }
                if (sourceSheet == null)
                {
                    return;
                }
                // Rows are UInt16 values and columns are single bytes. CellRange6 takes a start
                // and a size, so rows 2 to 5 become a height of 4.
                int firstRow = BitConverter.ToUInt16(this.recordData, 4);
                int lastRow = BitConverter.ToUInt16(this.recordData, 6);
                int firstColumn = this.recordData[8];
                int lastColumn = this.recordData[9];
                CellRange6 range = new CellRange6(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, this.sheet.Context());
                string reference;
                // Both branches join the sheet name and range.Reference with the same decoded
                // separator. When IsValidNamedRange accepts the sheet name, the separator is also
                // put in front.
                if (!SpreadsheetUtilities.IsValidNamedRange(sourceSheet.SheetName()))
                {
                    reference = sourceSheet.SheetName() + RecordTableEnumerator.Decode("", 2) + range.Reference;
                }
                else
                {
                    reference = RecordTableEnumerator.Decode("", 2) + sourceSheet.SheetName() + RecordTableEnumerator.Decode("", 2) + range.Reference;
                }
                ReferenceToken2 token = new ReferenceToken2(this.cache, sourceSheet, reference);
                token.Area = range;
                token.SecondArea = range;
                areas.Add(token);
            }
            else if (code == 82)
            {
                // The name's length is the byte at offset 4 and its flag byte is at offset 6.
                // ReadPrefixedString leaves offset just past the name, where the sheet string
                // starts.
                int offset = 6;
                string name = this.ReadPrefixedString(ref offset, this.recordData[4]);
                // A leading separator character is stripped from the name before it is looked up.
                if (name.StartsWith(RecordTableEnumerator.Decode("", 2)))
                {
                    name = name.Substring(1);
                }
                string sheetName = this.ReadRecordString(this.recordData, offset);
                bool sameSheet = sheetName == null || sheetName == "";
                bool fallback = false;
                Worksheet2 sourceSheet;
                if (sameSheet)
                {
                    sourceSheet = this.sheet;
                }
                else
                {
                    sourceSheet = this.sheet.Records().FindByName(sheetName);
                }
                if (sourceSheet == null)
                {
                    return;
                }
                // The sheet-scoped lookup uses -1 for the current sheet and otherwise the source
                // sheet's RowCount() value. If that lookup fails, a lookup by name alone follows.
                int sheetIndex = sameSheet ? -1 : sourceSheet.RowCount();
                CellRecord record = this.sheet.Records().Names().Find(name, sheetIndex);
                if (record == null)
                {
                    fallback = true;
                    record = this.sheet.Records().Names().Find(name);
                }
                // An unknown name, or one without a range, is kept as cache.Alias and ends the
                // walk. Areas found so far are not stored and ExtraRecords is not cleared.
                if (record == null)
                {
                    this.cache.Alias = name;
                    return;
                }
                // Only a fallback match takes its sheet from the record's own range, because a
                // scoped match already belongs to sourceSheet.
                if (fallback && record.ResolveRange != null)
                {
                    sourceSheet = record.ResolveRange.SheetData();
                }
                CellRange6 range = record.GetRange();
                if (range == null)
                {
                    this.cache.Alias = name;
                    return;
                }
                // On the current sheet the token keeps the bare name. For another sheet it gets a
                // sheet-qualified address built like the code-81 case.
                string reference = name;
                if (!sameSheet)
                {
                    if (!SpreadsheetUtilities.IsValidNamedRange(sourceSheet.SheetName()))
                    {
                        reference = sourceSheet.SheetName() + RecordTableEnumerator.Decode("", 2) + range.Reference;
                    }
                    else
                    {
                        reference = RecordTableEnumerator.Decode("", 2) + sourceSheet.SheetName() + RecordTableEnumerator.Decode("", 2) + range.Reference;
                    }
                }
                ReferenceToken2 token = new ReferenceToken2(this.cache, sourceSheet, reference);
                token.Area = range;
                token.SecondArea = range;
                areas.Add(token);
            }
            else if (code == 208)
            {
                // The number of index arrays is the Int16 at offset 4. Bit 0x80 of byte 9 selects
                // a single name slot; otherwise the count is the Int16 at offset 8, whose high
                // byte is that same byte 9.
                this.cache.ItemIndexes = new int[BitConverter.ToInt16(this.recordData, 4)][];
                this.cache.RetainItems = (this.recordData[9] & 128) != 0;
                if (this.cache.RetainItems)
                {
                    this.cache.ItemNames = new string[1][];
                }
                else
                {
                    this.cache.ItemNames = new string[BitConverter.ToInt16(this.recordData, 8)][];
                }
            }
            else if (code == 209)
            {
                int nameCount = BitConverter.ToUInt16(this.recordData, 4);
                // Stops the whole walk, not just this record, when no name slot is left or fewer
                // than nameCount records follow. That keeps the inner reads inside ExtraRecords.
                if (this.cache.ItemNames == null || nameSet >= this.cache.ItemNames.Length || nameCount > this.cache.ExtraRecords.Count - position - 1)
                {
                    break;
                }
                string[] names = new string[nameCount];
                this.cache.ItemNames[nameSet] = names;
                // The next nameCount records are this table's values. Each is turned into a string
                // by its own code.
                position++;
                for (int i = 0; i < names.Length; i++)
                {
                    this.recordData = (byte[]) this.cache.ExtraRecords[position + i];
                    this.recordCode = BitConverter.ToUInt16(this.recordData, 0);
                    switch (this.recordCode)
                    {
                        case 201:
                            names[i] = BitConverter.ToDouble(this.recordData, 4).ToString();
                            break;
                        case 202:
                            if (this.recordData[4] != 0)
                            {
                                names[i] = RecordTableEnumerator.Decode("", 2);
                            }
                            else
                            {
                                names[i] = RecordTableEnumerator.Decode("", 2);
                            }
                            break;
                        case 205:
                            string text;
                            if (this.recordData[6] != 0)
                            {
                                // The text starts at offset 7 and runs to the end of the record.
                                // The flag byte at offset 6 chooses UTF-16 or ASCII.
                                text = Encoding.Unicode.GetString(this.recordData, 7, this.recordData.Length - 7);
                            }
                            else
                            {
                                text = Encoding.ASCII.GetString(this.recordData, 7, this.recordData.Length - 7);
                            }
                            names[i] = text;
                            break;
                        case 206:
                            names[i] = this.ReadDateTime(this.recordData, 4).ToString();
                            break;
                        case 207:
                            names[i] = null;
                            break;
                    }
                }
                nameSet++;
                // Together with the increment here and the loop's own increment, position moves
                // past all the value records. For example, nameCount 3 at position 10 reads
                // records 11 to 13, and the next pass starts at 14.
                position += names.Length - 1;
            }
            else if (code == 210)
            {
                // As with 209, a missing array, all slots used, or a record shorter than its
                // header ends the walk.
                if (this.cache.ItemIndexes == null || indexSet >= this.cache.ItemIndexes.Length || this.recordData.Length < 4)
                {
                    break;
                }
                // UInt16 values start at offset 4, and a trailing odd byte is ignored. For
                // example, a 10-byte record gives 3 indexes.
                int[] indexes = new int[(this.recordData.Length - 4) / 2];
                this.cache.ItemIndexes[indexSet] = indexes;
                for (int i = 0; i < indexes.Length; i++)
                {
                    indexes[i] = BitConverter.ToUInt16(this.recordData, i * 2 + 4);
                }
                indexSet++;
            }
            else if (code == 2148 && this.recordData.Length >= 8)
            {
                // Everything after the first 8 bytes is passed to the cache writer.
                byte[] data = new byte[this.recordData.Length - 8];
                Array.Copy(this.recordData, 8, data, 0, data.Length);
                this.cache.Writer.Load(data);
            }
            position++;
        }
        // Clearing ExtraRecords means a second call returns at once instead of building areas
        // again.
        this.cache.ExtraRecords = null;
        if (areas.Count == 0)
        {
            return;
        }
        this.cache.Areas = new ReferenceToken2[areas.Count];
        for (int i = 0; i < areas.Count; i++)
        {
            this.cache.Areas[i] = (ReferenceToken2) areas[i];
        }
    }

    /// <summary>
    /// Reads length characters after a flag byte at offset; a non-zero flag means UTF-16. It then
    /// moves offset past the flag and the text. For example, offset 6, length 4 and flag 0 read
    /// bytes 7 to 10 and leave offset at 11.
    /// </summary>
    private string ReadPrefixedString(ref int offset, int length)
    {
        string text = null;
        if (this.recordData[offset] != 0)
        {
            text = Encoding.Unicode.GetString(this.recordData, offset + 1, length * 2);
            offset = offset + (length * 2 + 1);
        }
        else
        {
            text = Encoding.ASCII.GetString(this.recordData, offset + 1, length);
            offset = offset + (length + 1);
        }
        return text;
    }

    /// <summary>
    /// Reads records from the start of the stream. Code 10 ends the walk after its length field is
    /// skipped. Code 200 hands over to ReadCacheRecords and returns. The final flag change is
    /// reached only when the stream runs out without either of those.
    /// </summary>
    private void ReadCacheStream(MemoryStream stream)
    {
        this.reader = new BinaryRecordReader(stream);
        while (!this.reader.GetReachedEnd())
        {
            this.recordCode = this.reader.ReadUInt16(this.header);
            ushort code = this.recordCode;
            if (code == 10)
            {
                this.reader.SkipBytes(2);
                return;
            }
            switch (code)
            {
                case 198:
                    this.ReadRecordData();
                    // Header payload: a 32-bit count that later sizes the row block, then UInt16
                    // values at offsets 4 to 12, then a kind byte at 16. The title follows at 21,
                    // with its encoding flag at 20.
                    this.cache.MaxItemIndex = BitConverter.ToInt32(this.recordData, 0);
                    this.cache.SourceId = BitConverter.ToUInt16(this.recordData, 4);
                    this.cache.Flags = BitConverter.ToUInt16(this.recordData, 6);
                    this.cache.Limit = BitConverter.ToUInt16(this.recordData, 8);
                    this.cache.FieldCount = BitConverter.ToUInt16(this.recordData, 10);
                    this.cache.RecordCount = BitConverter.ToUInt16(this.recordData, 12);
                    this.cache.SourceKind = (SourceKind) this.recordData[16];
                    if (this.recordData[20] != 0)
                    {
                        this.cache.Title = Encoding.Unicode.GetString(this.recordData, 21, this.recordData.Length - 21);
                    }
                    else
                    {
                        this.cache.Title = Encoding.ASCII.GetString(this.recordData, 21, this.recordData.Length - 21);
                    }
                    break;
                case 199:
                    // Steps back over the code so that ReadPivotTable reads it again and starts
                    // its first field from it.
                    this.reader.SkipBytes(-2);
                    this.ReadPivotTable();
                    break;
                case 200:
                    // Steps back so that ReadCacheRecords sees this first row record itself.
                    // Nothing follows the row table here, so the method returns.
                    this.reader.SkipBytes(-2);
                    this.ReadCacheRecords();
                    return;
                case 290:
                    this.ReadRecordData();
                    // The double at offset 0 is converted with the workbook's 1904 date setting. A
                    // non-zero UInt16 at offset 8 means formula records follow.
                    this.cache.LastRefresh = FormatDetector.ToDateTimeValue(BitConverter.ToDouble(this.recordData, 0), this.sheet.Document().Document().IsDate1904());
                    int formulaCount = BitConverter.ToUInt16(this.recordData, 8);
                    if (formulaCount != 0)
                    {
                        this.ReadFormulaRecords(formulaCount);
                    }
                    break;
            }
        }
        if (this.cache.ItemStoreData == null)
        {
            // The call is made only when no row block was created while reading this stream.
            this.cache.SetFlag(false, 1);
        }
    }

    /// <summary>
    /// Reads formula records until a code of 10, 199 or 200, which is put back for the caller. Each
    /// child record attaches to the object most recently created above it: 249 starts a formula,
    /// 240 gives it flags, 242 adds a format to those flags, 245 adds a value to that format, 246
    /// adds a reference, 248 adds a span to that reference, and 259 sets the index. The stream must
    /// therefore give each parent before its children.
    /// </summary>
    private void ReadFormulaRecords(int count)
    {
        FormulaCell4 formula = null;
        CellReference3 reference = null;
        RecordFlags2 flags = null;
        CellFormat6 format = null;
        while (true)
        {
            this.recordCode = this.reader.ReadUInt16(this.header);
            ushort code = this.recordCode;
            if (code == 10 || code == 199 || code == 200)
            {
                this.reader.SkipBytes(-2);
                return;
            }
            switch (code)
            {
                case 240:
                    this.ReadRecordData();
                    flags = new RecordFlags2();
                    formula.Tokens = flags;
                    flags.kind = this.recordData[0];
                    flags.index = this.recordData[1];
                    flags.flags = BitConverter.ToUInt16(this.recordData, 2);
                    break;
                case 242:
                    this.ReadRecordData();
                    format = new CellFormat6();
                    flags.items.Add(format);
                    format.Packed = BitConverter.ToUInt16(this.recordData, 0);
                    format.Options = BitConverter.ToUInt16(this.recordData, 2);
                    format.ApplyFlags(BitConverter.ToUInt16(this.recordData, 4));
                    break;
                case 245:
                    this.ReadRecordData();
                    if (format.Items == null)
                    {
                        format.Items = new ArrayList();
                    }
                    format.Items.Add((int) BitConverter.ToUInt16(this.recordData, 0));
                    break;
                case 246:
                    this.ReadRecordData();
                    reference = new CellReference3();
                    if (formula.Areas == null)
                    {
                        formula.Areas = new ItemCollection6();
                    }
                    formula.Areas.Add(reference);
                    reference.Flags = BitConverter.ToUInt16(this.recordData, 0);
                    reference.Index = BitConverter.ToUInt16(this.recordData, 2);
                    reference.Limit = BitConverter.ToUInt16(this.recordData, 4);
                    break;
                case 248:
                    this.ReadRecordData();
                    GridSpan span = new GridSpan();
                    reference.EnsureCoordinates().Add(span);
                    span.StartValue = BitConverter.ToUInt16(this.recordData, 0);
                    span.EndValue = BitConverter.ToUInt16(this.recordData, 2);
                    span.Interval = BitConverter.ToUInt16(this.recordData, 6);
                    break;
                case 249:
                    this.ReadRecordData();
                    formula = new FormulaCell4(this.cache);
                    if (this.cache.Items == null)
                    {
                        this.cache.Items = new EntryList2();
                    }
                    this.cache.Items.Add(formula);
                    // The declared UInt16 length is limited to the bytes after the 4-byte prefix.
                    // For example, a declared 20 in a 16-byte payload copies 12 bytes.
                    int length = Math.Max(0, Math.Min(BitConverter.ToUInt16(this.recordData, 0), this.recordData.Length - 4));
                    formula.CompiledFormula = new byte[length];
                    Array.Copy(this.recordData, 4, formula.CompiledFormula, 0, length);
                    break;
                case 259:
                    this.ReadRecordData();
                    formula.ExternIndex = BitConverter.ToInt16(this.recordData, 2);
                    break;
                default:
                    this.SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads field records and their items until code 10. Each 199 starts a new field, and item
    /// records (201 to 207) go to the latest field through AddItem. A 216 record reads grouping
    /// details for a field that has a Range. A 200 record reads the row table and the loop then
    /// continues.
    /// </summary>
    internal void ReadPivotTable()
    {
        SheetRecord field = null;
        while (!this.reader.GetReachedEnd())
        {
            this.recordCode = this.reader.ReadUInt16(this.header);
            ushort code = this.recordCode;
            switch (code)
            {
                case 10:
                    this.reader.SkipBytes(2);
                    return;
                case 199:
                {
                    this.ReadRecordData();
                    field = new SheetRecord(this.cache);
                    if (this.cache.Fields == null)
                    {
                        this.cache.Fields = new ArrayList();
                    }
                    this.cache.Fields.Add(field);
                    field.Options = BitConverter.ToUInt16(this.recordData, 0);
                    field.BaseIndex = BitConverter.ToUInt16(this.recordData, 2);
                    field.SetExtent(BitConverter.ToUInt16(this.recordData, 4));
                    field.ItemCount = BitConverter.ToUInt16(this.recordData, 12);
                    // The field name starts at offset 17 and runs to the end. Byte 16 chooses
                    // UTF-16 or ASCII.
                    if (this.recordData[16] != 0)
                    {
                        field.Name = Encoding.Unicode.GetString(this.recordData, 17, this.recordData.Length - 17);
                    }
                    else
                    {
                        field.Name = Encoding.ASCII.GetString(this.recordData, 17, this.recordData.Length - 17);
                    }
                    // Only a selected field gets an Items list, so items for other fields are
                    // dropped by AddItem. A selected field that is also collapsed gets a
                    // PivotRange, and its items go to the group list instead.
                    if (field.IsSelected())
                    {
                        field.Items = new ArrayList();
                        field.SetDeleted(false);
                        if (field.IsCollapsed())
                        {
                            PivotRange range = new PivotRange(field);
                            field.Range = range;
                            field.Range.groupItems = new ArrayList();
                            field.Range.parentIndex = field.ParentIndex;
                            if (field.IsLockedFlag())
                            {
                                field.Range.baseIndex = field.BaseIndex;
                            }
                        }
                    }
                    break;
                }
                case 200:
                    this.reader.SkipBytes(-2);
                    this.ReadCacheRecords();
                    break;
                case 201:
                {
                    this.ReadRecordData();
                    SharedState item = new SharedState();
                    item.Payload = BitConverter.ToDouble(this.recordData, 0);
                    this.AddItem(field, item);
                    break;
                }
                case 202:
                {
                    this.ReadRecordData();
                    SharedState item = new SharedState();
                    item.Payload = this.recordData[0] != 0;
                    this.AddItem(field, item);
                    break;
                }
                case 203:
                {
                    this.ReadRecordData();
                    SharedState item = new SharedState();
                    // The payload depends on the byte at offset 0. Values that are not listed
                    // leave the payload unset, but an item is still added.
                    switch (this.recordData[0])
                    {
                        case 0:
                            item.Payload = RecordTableEnumerator.Decode("", 8);
                            break;
                        case 7:
                            item.Payload = RecordTableEnumerator.Decode("", 8);
                            break;
                        case 15:
                            item.Payload = RecordTableEnumerator.Decode("", 8);
                            break;
                        case 23:
                            item.Payload = RecordTableEnumerator.Decode("", 8);
                            break;
                        case 29:
                            item.Payload = RecordTableEnumerator.Decode("", 8);
                            break;
                        case 36:
                            item.Payload = RecordTableEnumerator.Decode("", 8);
                            break;
                        case 42:
                            item.Payload = RecordTableEnumerator.Decode("", 8);
                            break;
                    }
                    this.AddItem(field, item);
                    break;
                }
                case 204:
                {
                    this.ReadRecordData();
                    SharedState item = new SharedState();
                    item.Payload = BitConverter.ToInt16(this.recordData, 0);
                    this.AddItem(field, item);
                    break;
                }
                case 205:
                {
                    this.ReadRecordData();
                    string text = null;
                    if (this.recordData[2] != 0)
                    {
                        text = Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3);
                    }
                    else
                    {
                        // Each 8-bit character becomes the low byte of a UTF-16 unit. For example,
                        // byte 0xE9 becomes U+00E9, which is not the same as the ASCII decoding
                        // used elsewhere.
                        int length = this.recordData.Length - 3;
                        byte[] wide = new byte[length * 2];
                        for (int i = 0; i < length; i++)
                        {
                            wide[i * 2] = this.recordData[3 + i];
                        }
                        text = Encoding.Unicode.GetString(wide, 0, length * 2);
                    }
                    SharedState item = new SharedState();
                    item.Payload = text;
                    this.AddItem(field, item);
                    // Reading a text item marks a field that is not collapsed as deleted.
                    if (!field.IsCollapsed())
                    {
                        field.SetDeleted(true);
                    }
                    break;
                }
                case 206:
                {
                    this.ReadRecordData();
                    SharedState item = new SharedState();
                    item.Payload = this.ReadDateTime(this.recordData, 0);
                    this.AddItem(field, item);
                    break;
                }
                case 207:
                {
                    // This record has no payload, so only its length field is skipped.
                    this.reader.SkipBytes(2);
                    SharedState item = new SharedState();
                    item.Payload = null;
                    this.AddItem(field, item);
                    break;
                }
                case 216:
                    if (field.Range != null)
                    {
                        this.ReadRecordData();
                        // Bit 0 sets autoStart, bit 1 sets autoEnd, and bits 2 to 4 give the
                        // level. For example, 0x0D gives autoStart true, autoEnd false and level 3
                        // before IntToKind. The first two payload bytes are also copied as they
                        // are.
                        field.Range.autoStart = (this.recordData[0] & 1) != 0;
                        field.Range.autoEnd = (this.recordData[0] & 2) != 0;
                        field.Range.groupLevel = SpreadsheetCodec.IntToKind((this.recordData[0] & 31) >> 2);
                        Array.Copy(this.recordData, field.Range.flagBytes, 2);
                        this.ReadGroupRecords(field);
                    }
                    else
                    {
                        this.SkipRecord();
                    }
                    break;
                case 246:
                {
                    this.ReadRecordData();
                    CellReference3 reference = new CellReference3();
                    // field.References is created by a 249 record, so a 246 here expects that 249
                    // to come earlier in the same field.
                    field.References.Add(reference);
                    reference.Flags = BitConverter.ToUInt16(this.recordData, 0);
                    reference.Index = BitConverter.ToUInt16(this.recordData, 2);
                    reference.Limit = BitConverter.ToUInt16(this.recordData, 4);
                    break;
                }
                case 249:
                {
                    this.ReadRecordData();
                    int length = Math.Max(0, Math.Min(BitConverter.ToUInt16(this.recordData, 0), this.recordData.Length - 4));
                    field.FormulaData = new byte[length];
                    Array.Copy(this.recordData, 4, field.FormulaData, 0, length);
                    field.References = new ArrayList();
                    break;
                }
                case 443:
                    this.ReadRecordData();
                    field.Format = BitConverter.ToUInt16(this.recordData, 0);
                    break;
                default:
                    this.SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// A field that is not collapsed collects into Items, and a collapsed one into its Range's
    /// group list. If the target list is null, the item is dropped.
    /// </summary>
    private void AddItem(SheetRecord field, SharedState item)
    {
        if (!field.IsCollapsed())
        {
            if (field.Items != null)
            {
                field.Items.Add(item);
            }
        }
        else if (field.Range != null && field.Range.groupItems != null)
        {
            field.Range.groupItems.Add(item);
        }
    }

    /// <summary>
    /// Reads the grouping values that follow a 216 record. One position counter is shared by all
    /// value types: numbers at positions 0, 1 and 2 set start, end and interval, and dates at 0 and
    /// 1 set start and end. Later values go to Items. Any other code is put back and ends the
    /// method.
    /// </summary>
    private void ReadGroupRecords(SheetRecord field)
    {
        int position = 0;
        while (!this.reader.GetReachedEnd())
        {
            this.recordCode = this.reader.ReadUInt16(this.header);
            ushort code = this.recordCode;
            if (code == 201)
            {
                this.ReadRecordData();
                SharedState item = new SharedState();
                item.Payload = BitConverter.ToDouble(this.recordData, 0);
                if (position == 0)
                {
                    field.Range.startNumber = (double) item.Payload;
                }
                else if (position == 1)
                {
                    field.Range.endNumber = (double) item.Payload;
                }
                else if (position == 2)
                {
                    field.Range.groupInterval = (double) item.Payload;
                }
                else if (field.Items != null)
                {
                    field.Items.Add(item);
                }
                position++;
            }
            else if (code == 204)
            {
                this.ReadRecordData();
                // An Int16 counts as the interval only at position 2. Elsewhere it just advances
                // the counter.
                int interval = BitConverter.ToInt16(this.recordData, 0);
                if (position == 2)
                {
                    field.Range.groupInterval = interval;
                }
                position++;
            }
            else if (code == 206)
            {
                this.ReadRecordData();
                SharedState item = new SharedState();
                item.Payload = this.ReadDateTime(this.recordData, 0);
                if (position == 0)
                {
                    field.Range.startDate = (DateTime) item.Payload;
                }
                else if (position == 1)
                {
                    field.Range.endDate = (DateTime) item.Payload;
                }
                else if (field.Items != null)
                {
                    field.Items.Add(item);
                }
                position++;
            }
            else
            {
                this.reader.SkipBytes(-2);
                return;
            }
        }
    }

    /// <summary>
    /// Builds a CellBlock sized from MaxItemIndex and FieldCount. Each 200 record starts the next
    /// row and fills the flagged fields with item indexes. The value records that follow fill the
    /// unflagged fields of that row from left to right. Reading ends at code 10 or at the end of
    /// the stream.
    /// </summary>
    private void ReadCacheRecords()
    {
        CellBlock block = new CellBlock(this.cache, this.cache.MaxItemIndex, this.cache.FieldCount);
        this.cache.ItemStoreData = block;
        block.FillFlags();
        int flaggedCount = block.FlaggedCount;
        int fieldCount = this.cache.FieldCount;
        bool[] flagged = block.flagged;
        bool[] marked = block.marked;
        int rowIndex = -1;
        int column = 0;
        while (!this.reader.GetReachedEnd())
        {
            this.recordCode = this.reader.ReadUInt16(this.header);
            ushort code = this.recordCode;
            if (code == 10)
            {
                this.reader.SkipBytes(2);
                return;
            }
            switch (code)
            {
                case 200:
                {
                    column = 0;
                    rowIndex++;
                    this.ReadRecordData();
                    if (rowIndex >= block.rows.Count)
                    {
                        break;
                    }
                    object[] indexRow = (object[]) block.rows[rowIndex];
                    // When the payload has exactly one byte per flagged field, every index is one
                    // byte. Otherwise, marked fields take a two-byte UInt16. For example, flagged
                    // [T,F,T], marked [F,F,T] and bytes 05 02 00 give field 0 = 5 and field 2 = 2.
                    if (this.recordLength == flaggedCount)
                    {
                        int target = 0;
                        int source = 0;
                        while (source < this.recordLength)
                        {
                            // Unflagged fields are skipped here, because their values come from
                            // the separate value records.
                            while (target < fieldCount && !flagged[target])
                            {
                                target++;
                            }
                            if (target >= indexRow.Length)
                            {
                                break;
                            }
                            indexRow[target++] = (int) this.recordData[source];
                            source++;
                        }
                    }
                    else
                    {
                        int target = 0;
                        int source = 0;
                        while (source < this.recordLength)
                        {
                            while (target < fieldCount && !flagged[target])
                            {
                                target++;
                            }
                            if (target >= marked.Length || target >= indexRow.Length)
                            {
                                break;
                            }
                            if (!marked[target])
                            {
                                indexRow[target++] = (int) this.recordData[source];
                                source++;
                            }
                            else
                            {
                                // A two-byte index that would run past the payload stops this row,
                                // and the fields not yet filled stay as they are.
                                if (source + 1 >= this.recordLength)
                                {
                                    break;
                                }
                                indexRow[target++] = (int) BitConverter.ToUInt16(this.recordData, source);
                                source += 2;
                            }
                        }
                    }
                    break;
                }
                case 201:
                case 202:
                case 205:
                case 206:
                case 207:
                {
                    // The column counter was reset by the last 200 record. It moves over flagged
                    // fields, so each value lands in the next unflagged field.
                    while (column < fieldCount && flagged[column])
                    {
                        column++;
                    }
                    this.ReadRecordData();
                    if (rowIndex >= block.rows.Count)
                    {
                        break;
                    }
                    object[] values = (object[]) block.rows[rowIndex];
                    if (column >= values.Length)
                    {
                        break;
                    }
                    // The value is decoded by type. Text uses a flag byte at offset 2 and
                    // characters from offset 3, decoded here as ASCII, unlike the item reader.
                    switch (code)
                    {
                        case 201:
                            values[column++] = BitConverter.ToDouble(this.recordData, 0);
                            break;
                        case 202:
                            values[column++] = this.recordData[0] != 0;
                            break;
                        case 205:
                            string text = null;
                            if (this.recordData[2] != 0)
                            {
                                text = Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3);
                            }
                            else
                            {
                                text = Encoding.ASCII.GetString(this.recordData, 3, this.recordData.Length - 3);
                            }
                            values[column++] = text;
                            break;
                        case 206:
                            values[column++] = this.ReadDateTime(this.recordData, 0);
                            break;
                        case 207:
                            values[column++] = null;
                            break;
                    }
                    break;
                }
                default:
                    this.SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the length that follows an already-consumed code and moves the reader past that many
    /// bytes.
    /// </summary>
    private void SkipRecord()
    {
        this.recordLength = this.reader.ReadUInt16(this.header);
        this.reader.SkipBytes(this.recordLength);
    }

    /// <summary>
    /// A zero length allocates nothing, so recordData keeps the bytes of the previous record.
    /// </summary>
    private void ReadRecordData()
    {
        this.recordLength = this.reader.ReadUInt16(this.header);
        if (this.recordLength == 0)
        {
            return;
        }
        this.recordData = new byte[this.recordLength];
        this.reader.ReadBytes(this.recordData);
    }

    /// <summary>
    /// Reads UInt16 year and month, then bytes for day, hour, minute and second. A day of 0 gives
    /// midnight on the first of that month, and the time bytes are ignored.
    /// </summary>
    private DateTime ReadDateTime(byte[] data, int offset)
    {
        int year = BitConverter.ToUInt16(data, offset);
        int month = BitConverter.ToUInt16(data, 2 + offset);
        byte day = data[4 + offset];
        if (day != 0)
        {
            return new DateTime(year, month, data[4 + offset], data[5 + offset], data[6 + offset], data[7 + offset]);
        }
        return new DateTime(year, month, 1);
    }
}
