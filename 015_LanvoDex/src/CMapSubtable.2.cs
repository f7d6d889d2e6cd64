/// <summary>
/// Reads a cmap header and its encoding records, picks one subtable and wraps it, and writes the
/// record layout back. Read checks the version, then collects each record with its format peeked at
/// its offset. CreateSubtable prefers platform 3 encoding 10 format 12, then format 4 under
/// platform 3 encoding 0 or 1, then platform 0. BuildCharMap builds width entries from a given char
/// map or, failing that, from the stored table.
/// </summary>
internal abstract class CMapSubtable : ContentSerializer
{
    public const int RecordHeaderSize = 4;

    public const int SubtableHeaderSize = 12;

    internal const int FormatZero = 0;

    internal const int FormatFour = 1;

    internal const int FormatSix = 2;

    internal const int FormatTwelve = 3;

    internal const int PlatformUnicode = 0;

    internal const int PlatformMacintosh = 1;

    internal const int MacRomanEncoding = 10;

    internal const int EncodingDefault = 0;

    internal const int EncodingUnicode11 = 1;

    internal const int EncodingUnicode20 = 2;

    internal const int EncodingUnicode32 = 3;

    internal const int MacGlyphLimit = 25;

    internal const int EnglishLanguageId = 1033;

    internal const int LanguageDefault = 0;

    protected readonly int format;

    /// <summary>
    /// Code-to-glyph entries sorted by integer key; BuildCharMap reads them only when no non-empty
    /// char map is passed.
    /// </summary>
    protected IntKeyedSortedList table;

    [System.Runtime.CompilerServices.SpecialName]
    public abstract bool IsSupported();

    protected abstract Envelope2[] GetRecords();

    protected CMapSubtable(IntKeyedSortedList entries, int subtableFormat)
    {
        table = entries;
        format = subtableFormat;
    }

    public static CMapSubtable Read(BigEndianReader3 reader)
    {
        // A nonzero version is rejected before any record is read.
        if (reader.ReadBigEndianUInt16() != 0)
        {
            throw
                new System.InvalidOperationException
                    (LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        int count = reader.ReadBigEndianUInt16();
        RangeEntry[] array = ReadRecords(reader, count);
        return CreateSubtable(reader, array);
    }

    private static RangeEntry[] ReadRecords(BigEndianReader3 reader, int count)
    {
        // Version and count are two 16-bit fields already read, so stepping back 4 bytes gives the
        // table start that record offsets count from; a table at 100 with offset 20 puts the
        // subtable at 120.
        long position = reader.BaseStream.Position - 4;
        RangeEntry[] array = new RangeEntry[count];
        for (int i = 0; i < count; i++)
        {
            int platformId = reader.ReadBigEndianUInt16();
            int encodingId = reader.ReadBigEndianUInt16();
            int offset = reader.ReadBigEndianInt32();
            long current = reader.BaseStream.Position;
            long subtableOffset = position + offset;
            // Seeks to the subtable only to read its format, then restores the position so the
            // next record's fields come from the record list rather than the subtable.
            reader.BaseStream.Position = subtableOffset;
            int subtableFormat = reader.ReadBigEndianUInt16();
            reader.BaseStream.Position = current;
            // The constructor order makes Start the platform id, End the encoding id and Step the
            // format, which both FindRecord overloads rely on.
            array[i] = new RangeEntry(platformId, encodingId, subtableFormat, subtableOffset);
        }
        return array;
    }

    private static CMapSubtable CreateSubtable(BigEndianReader3 reader, RangeEntry[] records)
    {
        RangeEntry record = FindRecord(records, 3, 10, 12);
        if (record != null)
        {
            SegmentedCoverageTable tableRecord = SegmentedCoverageTable.Read(reader, record);
            return new SeriesLayout(tableRecord.Body(), tableRecord.Version());
        }
        record = FindRecord(records, 3, 0, 4);
        if (record == null)
        {
            record = FindRecord(records, 3, 1, 4);
        }
        if (record == null)
        {
            // This overload ignores the encoding id and accepts any platform 0 format 4 record.
            record = FindRecord(records, 0, 4);
        }
        if (record == null)
        {
            throw
                new System.InvalidOperationException
                    (LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        EncodedTable encodedTable = EncodedTable.Parse(reader, record);
        return new SegmentRun(encodedTable.Body(), encodedTable.Level(), record.Start(), record.End());
    }

    private static RangeEntry FindRecord(RangeEntry[] records, int platformId, int encodingId, int subtableFormat)
    {
        for (int i = 0; i < records.Length; i++)
        {
            RangeEntry record = records[i];
            if (record.Start() == platformId && record.End() == encodingId && record.Step() == subtableFormat)
            {
                return record;
            }
        }
        return null;
    }

    private static RangeEntry FindRecord(RangeEntry[] records, int platformId, int subtableFormat)
    {
        for (int i = 0; i < records.Length; i++)
        {
            RangeEntry record = records[i];
            if (record.Start() == platformId && record.Step() == subtableFormat)
            {
                return record;
            }
        }
        return null;
    }

    public HandlerRegistry BuildCharMap(AdvanceWidthTable glyphs, bool symbolic, System.Collections.Generic.Dictionary<char, int> charMap)
    {
        HandlerRegistry result = new HandlerRegistry(symbolic);
        // A non-empty char map replaces the stored table entirely; a null or empty one falls
        // through to the table loop.
        if (charMap != null && charMap.Count != 0)
        {
            foreach (char key in charMap.Keys)
            {
                int glyphId = charMap[key];
                // Each glyph id is looked up in the width table, giving the X and Y stored on the
                // entry.
                ShortPoint point = glyphs.GetEntry(glyphId);
                Spacing2 entry = new Spacing2(key, glyphId, point.X, point.Y);
                result.Register(entry);
                // Every entry whose Top is 0 overwrites Fallback, so the last such entry in
                // iteration order is the one kept.
                if (entry.Top == 0)
                {
                    result.Fallback = entry;
                }
            }
            return result;
        }
        for (int i = 0; i < table.Count; i++)
        {
            int code = table.GetKeyAt(i);
            int glyphId = (int)table.GetValueAt(i);
            ShortPoint point = glyphs.GetEntry(glyphId);
            Spacing2 entry = new Spacing2(code, glyphId, point.X, point.Y);
            result.Register(entry);
            if (entry.Top == 0)
            {
                result.Fallback = entry;
            }
        }
        return result;
    }

    public void SetTable(IntKeyedSortedList entries)
    {
        table = entries;
    }

    internal override void WriteContent(BigEndianWriter2 writer)
    {
        // Records are serialized up front because each one's byte length is needed to compute the
        // offsets written before any data.
        Envelope2[] array = this.GetRecords();
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        int i;
        for (i = 0; i < array.Length; i++)
        {
            arrayList.Add(array[i].ToBytes());
        }
        writer.WriteBigEndianInt16(0);
        writer.WriteBigEndianInt16(array.Length);
        // The first data offset follows the 4-byte header and 8 bytes per record (two 16-bit
        // fields and a 32-bit offset); with 2 records it is 12, and a first record of 40 bytes
        // puts the second at 52.
        int num = 4 + 8 * array.Length;
        for (i = 0; i < array.Length; i++)
        {
            writer.WriteBigEndianInt16(array[i].Kind());
            writer.WriteBigEndianInt16(array[i].Length());
            writer.WriteBigEndianUInt32((uint)num);
            num += ((byte[])arrayList[i]).Length;
        }
        int j;
        for (j = 0; j < arrayList.Count; j++)
        {
            writer.WriteBytes((byte[])arrayList[j]);
        }
    }
}
