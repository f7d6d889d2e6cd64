/*
 * Reads the parts of a BIFF8 sheet that carry colours, value tokens, rule records and cell ranges,
 * and writes serialized record data back into a compound file. The read methods share the parser's
 * `payload`, `recordLength`, `recordId` and `headerBuffer` fields, which `ReadPayload` and header
 * reads overwrite on each record. `ReadSheetEntries` fills `entryIndex` before `ReadRowRecords`
 * can resolve its keys against it. The open and attach methods store the workbook in
 * `currentWorkbook` before handing it to `aeor`.
 */
using System;
using System.Drawing;
using System.IO;

/// <summary>
/// Reads a given BIFF8 stream and constructs the corresponding workbook.
/// </summary>
internal partial class SheetRecordParser
{
    /// <summary>
    /// Decodes a colour entry whose type byte sits at `index`: types 1 and 3 take an Int32 from
    /// `index + 4`, while type 2 builds ARGB from `payload` bytes 4–6 as R, G, B and byte 7 as
    /// alpha. Type 0 leaves the mode as the constructor set it. Every type except 4 then reads a
    /// Double level from `index + 8`; type 4 returns before that read.
    /// </summary>
    private ColorSpec ReadCellValue(byte[] data, int index)
    {
        ColorSpec ret = new ColorSpec(false);
        ColorMode type = ColorMode.Automatic;
        byte b = data[index];
        switch (b)
        {
            case 0:
                type = ColorMode.Automatic;
                break;
            case 1:
                type = ColorMode.Indexed;
                ret.SetMode(type, BitConverter.ToInt32(data, index + 4));
                break;
            case 2:
                type = ColorMode.Rgb;
                ret.SetMode(type, Color.FromArgb(payload[index + 7], payload[index + 4], payload[index + 5], payload[index + 6]).ToArgb());
                break;
            case 3:
                type = ColorMode.Theme;
                ret.SetMode(type, BitConverter.ToInt32(data, index + 4));
                break;
            case 4:
                return ret;
        }
        ret.Level(BitConverter.ToDouble(data, index + 8));

        return ret;
    }

    /// <summary>
    /// Reads a kind byte and returns the offset just past what it consumed. Kinds 2 and 3 skip
    /// three bytes and carry no value, while kinds 1, 4, 5 and 7 go on to `WriteTokenValue`. An
    /// unrecognised byte returns `index` unchanged, so the caller does not advance.
    /// </summary>
    private int WriteFormulaTokens(int index, CellData3 parser)
    {
        byte b1 = payload[index];
        switch (b1)
        {
            case 1:
                parser.Kind(ValueKind3.Number);
                return WriteTokenValue(index + 1, parser);
            case 2:
                parser.Kind(ValueKind3.Min);
                return index + 3;
            case 3:
                parser.Kind(ValueKind3.Max);
                return index + 3;
            case 4:
                parser.Kind(ValueKind3.Percent);
                return WriteTokenValue(index + 1, parser);
            case 5:
                parser.Kind(ValueKind3.Percentile);
                return WriteTokenValue(index + 1, parser);
            case 7:
                parser.Kind(ValueKind3.Formula);
                return WriteTokenValue(index + 1, parser);
        }
        return index;
    }

    /// <summary>
    /// A UInt16 prefix chooses the form: if it is non-zero, the prefix and that many bytes are
    /// copied as token data. For example, a length of 5 copies 7 bytes and returns `index + 7`. If
    /// it is zero, a Double follows the prefix and the method returns `index + 10` (2 + 8).
    /// </summary>
    private int WriteTokenValue(int index, CellData3 parser)
    {
        int len = BitConverter.ToUInt16(payload, index);
        if (len != 0)
        {
            byte[] refs = new byte[BitConverter.ToUInt16(payload, index) + 2];
            System.Array.Copy(payload, index, refs, 0, refs.Length);
            parser.Data(refs);
            return index + refs.Length;
        }
        parser.SetNumber(BitConverter.ToDouble(payload, index + 2));
        return index + 10;
    }

    /// <summary>
    /// Looks up the key at offset 16 in `entryIndex`, whose keys `ReadSheetEntries` stores; records
    /// whose key has no entry are ignored.
    /// </summary>
    private void ReadRowRecords(BinaryStreamReader reader)
    {
        ReadPayload(reader);
        int key = BitConverter.ToUInt16(payload, 16);
        if (entryIndex[key] == null)
        {
            return;
        }
        key = (int)entryIndex[key];
        RecordList list = Target.jvs()[key];

        // When byte 12 is non-zero, the value comes from a following record with id 2170. Any
        // other id makes the reader reposition with `SeekFromStart(-2)`, and nothing is added.
        if (payload[12] != 0)
        {
            recordId = reader.ReadUInt16(headerBuffer);
            if (recordId != 2170)
            {
                reader.SeekFromStart(-2);
                return;
            }
            FormulaRecord2 record = new FormulaRecord2(list);
            ReadCellFormula(reader, record);
            list.aydu(record);
            return;
        }

        // Otherwise offset 18 selects an existing record in the list, and out-of-range positions
        // are dropped.
        int index = 18;
        int position = BitConverter.ToUInt16(payload, index);
        if (position >= list.ayea())
        {
            return;
        }
        index += 2;
        FormulaRecord2 formula = list[position];
        formula.KindValue = ErrorConverter.vyi(payload[index]);
        index++;
        int kind = payload[index];
        index++;
        // The list context is raised to depth + 1 so that it always exceeds the largest depth
        // seen.
        formula.Depth(BitConverter.ToUInt16(payload, index));
        if (formula.Depth() > list.ayds.jst())
        {
            list.ayds.jsu(formula.Depth() + 1);
        }
        index += 2;
        // Bit 0 of the flags byte must be set for any more to be read; bit 1 carries the mark. A
        // non-zero following byte means a token list starts at the next offset.
        if ((payload[index] & 1) == 0)
        {
            return;
        }
        formula.IsMarked((payload[index] & 2) != 0);
        if (payload[index + 1] == 0)
        {
            index += 2;
        }
        else
        {
            index += 2;
            index = ParseTokenList(index, formula.EnsureLayout());
        }
        ReadTokenRecord(formula, kind, index, false, 0);
    }

    /// <summary>
    /// Each 432 record starts a new list and maps (UInt16 at offset 2) &gt;&gt; 1 to that list's
    /// position. The 433 records that follow are appended to the current list, each taking the
    /// context's current count as its depth before the count is incremented. The first other id is
    /// stepped back over so the caller re-reads its header.
    /// </summary>
    private void ReadSheetEntries(BinaryStreamReader reader)
    {
        ReadPayload(reader);
        FormatList lists = Target.jvs();
        int position = lists.amln();
        RecordList list = lists[position];
        list.aydu(payload, recordLength);
        entryIndex[BitConverter.ToUInt16(payload, 2) >> 1] = position;

        while (true)
        {
            recordId = reader.ReadUInt16(headerBuffer);
            switch (recordId)
            {
                case 432:
                    ReadPayload(reader);
                    position = lists.amln();
                    list = lists[position];
                    list.aydu(payload, recordLength);
                    entryIndex[BitConverter.ToUInt16(payload, 2) >> 1] = position;
                    break;
                case 433:
                    ReadPayload(reader);
                    if (list == null)
                    {
                        list = lists[lists.Count - 1];
                    }
                    FormulaRecord2 record = new FormulaRecord2(list);
                    record.Load(payload, recordLength);
                    record.Depth(list.ayds.jst());
                    SheetContext context = list.ayds;
                    context.jsu(context.jst() + 1);
                    record.IsMarked(true);
                    list.aydu(record);
                    break;
                default:
                    reader.SeekRelative(-2);
                    return;
            }
        }
    }

    private void ReadDimensions(BinaryStreamReader reader)
    {
        // The payload holds four UInt16 values at offsets 0, 2, 4 and 6 and a byte at offset 8;
        // offsets 2 and 0 go to `kay` and `kaz` in that order.
        ReadPayload(reader);
        PageSetup2 settings = Target.jsl();
        settings.kay(BitConverter.ToUInt16(payload, 2));
        settings.kaz(BitConverter.ToUInt16(payload, 0));
        settings.kaw(BitConverter.ToUInt16(payload, 4));
        settings.kax(BitConverter.ToUInt16(payload, 6));
        settings.kas(payload[8]);
    }

    private void ReadFormatRecords(BinaryStreamReader reader)
    {
        // The count at offset 0 is followed by 8-byte entries from offset 2. Entry i reads up to
        // byte 8i + 8, so it needs 8i + 9 bytes. For example, with 18 bytes available, entries 0
        // and 1 are read and entry 2 (25 > 18) stops the loop without an error.
        ReadPayload(reader);
        int available = Math.Min(recordLength, payload.Length);
        if (available < 2)
        {
            return;
        }
        ushort count = BitConverter.ToUInt16(payload, 0);
        CellBoundsList bounds = auxiliaryRecords.Grid;
        for (int i = 0; i < count; i++)
        {
            if (8 * i + 9 > available)
            {
                break;
            }
            CellRange7 range = default(CellRange7);
            range.StartRow = BitConverter.ToUInt16(payload, 8 * i + 2);
            range.StartColumn = BitConverter.ToUInt16(payload, 8 * i + 4);
            // The end row and end column are single bytes, unlike the UInt16 start values.
            range.EndRow = payload[8 * i + 6];
            range.EndColumn = payload[8 * i + 8];
            bounds.kbf(range);
        }
    }

    private void WriteCellStyles(Stream stream, CompoundFile3 file, PasswordProtector protector)
    {
        // The main stream is passed to `ahyf` and its position restored, so the caller's position
        // is kept. Each stream in the collection is then processed and rewound to 0; if the
        // collection is absent, only the main stream is handled.
        RecordSerializer3 serializer = new RecordSerializer3();
        long pos = stream.Position;
        serializer.ahyf(stream, protector);
        stream.Position = pos;
        StreamCollection items = file.Root.FindCollection(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        if (items == null)
        {
            return;
        }

        for (int d = 0; d < items.Count; d++)
        {
            MemoryStream memory = (MemoryStream)items.GetByIndex(d);
            serializer.ahyf(memory, protector);
            memory.Position = 0L;
        }
    }

    private void WriteFontRecords(Stream stream, CompoundFile3 file, DigestSource fonts)
    {
        // Same pattern as `WriteCellStyles`, using `ahye` with the font source and a different
        // collection selector.
        RecordSerializer3 serializer = new RecordSerializer3();
        long pos = stream.Position;
        serializer.ahye(stream, fonts);
        stream.Position = pos;
        StreamCollection items = file.Root.FindCollection(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        if (items == null)
        {
            return;
        }

        for (int d = 0; d < items.Count; d++)
        {
            MemoryStream memory = (MemoryStream)items.GetByIndex(d);
            serializer.ahye(memory, fonts);
            memory.Position = 0L;
        }
    }

    private void WriteNumberFormats(Stream stream, CompoundFile3 file, NumberFormatWriter formats)
    {
        // Same pattern again, passing the number format writer to `ahye` for the main stream and
        // each collected memory stream.
        RecordSerializer3 serializer = new RecordSerializer3();
        long pos = stream.Position;
        serializer.ahye(stream, formats);
        stream.Position = pos;
        StreamCollection items = file.Root.FindCollection(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        if (items == null)
        {
            return;
        }

        for (int d = 0; d < items.Count; d++)
        {
            MemoryStream memory = (MemoryStream)items.GetByIndex(d);
            serializer.ahye(memory, formats);
            memory.Position = 0L;
        }
    }

    internal CompoundFile3 OpenWorkbookFile(string fileName)
    {
        // `currentWorkbook` is set before `aeor` runs, and the same object is returned.
        currentWorkbook = new CompoundFile3(fileName);
        aeor(currentWorkbook);
        return currentWorkbook;
    }

    internal CompoundFile3 OpenWorkbookStream(Stream stream)
    {
        currentWorkbook = new CompoundFile3(stream);
        aeor(currentWorkbook);
        return currentWorkbook;
    }

    internal void AttachWorkbook(CompoundFile3 file)
    {
        // Uses the given file in place of constructing one, then runs the same `aeor` step.
        currentWorkbook = file;
        aeor(file);
    }

    private void ReadWorkbookRecords(MemoryStream stream)
    {
        BinaryStreamReader reader = new BinaryStreamReader(stream);
        // `rec` and `aepa` run first; the reference list is then guaranteed to hold a local entry
        // before any sheet mapping uses its index.
        aeny.rec();
        aepa(reader);
        int sheetIndex = 0;

        if (aeny.rds() == null || aeny.rds().Count == 0)
        {
            aeny.rcx(new RangeList());
            ExternalReference2 reference = new ExternalReference2();
            reference.IsLocal = true;
            aeny.rds().ahgc(reference);
            sheetIndex = 0;
        }
        else
        {
            // `sheetIndex` becomes the first local reference, for example 1 for [non-local,
            // local]. It stays 0 if none is local.
            for (int i = 0; i < aeny.rds().Count; i++)
            {
                ExternalReference2 item = aeny.rds()[i];
                if (item.IsLocal)
                {
                    sheetIndex = i;
                    break;
                }
            }
        }

        // Each item g is registered with the local reference index and g as both first and last
        // value.
        for (int g = 0; g < aeny.Count; g++)
        {
            aeny.rdz().kjh((ushort)sheetIndex, (ushort)g, (ushort)g);
        }

        aeny.rfy().pdx(aeny.rds());
        // `aepu` runs only after the references are handed to `rfy`, and `FinishWorkbookWrite`
        // runs last.
        aepu(reader);
        FinishWorkbookWrite();
    }

    private void FinishWorkbookWrite()
    {
        aeny.rbd.aqbe();
    }

    /// <summary>
    /// Strict mode accepts only id 2150, while non-strict mode accepts 60 or 235. Every other id
    /// throws `IOException`, and an accepted id has its payload read.
    /// </summary>
    private void ReadRecordHeader(BinaryStreamReader reader, bool strict)
    {
        recordId = reader.ReadUInt16(headerBuffer);
        if (strict)
        {
            if (recordId != 2150)
            {
                throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }
            ReadPayload(reader);
            return;
        }

        ushort id = recordId;
        if (id == 60)
        {
            ReadPayload(reader);
            return;
        }
        if (id != 235)
        {
            throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        ReadPayload(reader);
    }
}
