/*
 * Reads a segmented code-to-glyph table from a stream, can rebuild it from a list of pairs,
 * expands it into an IndexedCellTable and writes it back. The constructor scans a directory and
 * hands format 12 tables to ReadSegmentedTable, which fills lookup, and format 4 tables to
 * ReadSegmentTable. ReadSegmentTable fills the parallel keys, offsets, lengths, sizes and extras
 * arrays that LookupPages decodes and WriteTable emits. Serialize always writes a one-entry
 * directory followed by a format 4 table.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordTable4 : ReaderBase
{
    internal RecordTable4(BinaryStreamReader2 reader)
    {
        lookup = new GlyphVisitor();

        int start = (int)reader.Source().Position;
        int version = reader.ReadUShort();
        if (version != 0)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 2));
        }

        int tableCount = reader.ReadUShort();
        for (int index = 0; index < tableCount; index++)
        {
            // formatType and subType are overwritten for each directory entry, so after a return
            // they hold the entry that was read, which Serialize writes out.
            formatType = reader.ReadUShort();
            subType = reader.ReadUShort();
            int offset = reader.ReadInt();

            // Only entries with formatType 3 and subType 0, 1 or 10 are followed; all others are
            // skipped without seeking.
            if (formatType != 3)
            {
                continue;
            }
            if (subType != 1 && subType != 10 && subType != 0)
            {
                continue;
            }

            int returnPosition = (int)reader.Source().Position;
            int tablePosition = start + offset;
            reader.Source().Position = tablePosition;
            int format = reader.ReadUShort();

            if (format == 12)
            {
                reader.Source().Position = tablePosition;
                ReadSegmentedTable(reader);
                return;
            }

            // A format 4 table ends the scan only when it is the last entry; otherwise reading
            // resumes in the directory and a later match reads over it. Running out of entries
            // throws.
            if (format == 4)
            {
                reader.Source().Position = tablePosition;
                ReadSegmentTable(reader);
                if (index >= tableCount - 1)
                {
                    return;
                }
                reader.Source().Position = returnPosition;
            }
        }

        throw new InvalidOperationException(RecordTableEnumerator.b("", 2));
    }

    private void ReadSegmentTable(BinaryStreamReader2 reader)
    {
        int start = (int)reader.Source().Position;
        int format = reader.ReadUShort();
        if (format != 4)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 11));
        }

        int length = reader.ReadUShort();
        flags = reader.ReadUShort();
        entryCount = reader.ReadUShort();
        capacity = reader.ReadUShort();
        shift = reader.ReadUShort();
        remainder = reader.ReadUShort();

        // entryCount holds twice the segment count: 8 gives 4 values per array.
        int segmentCount = entryCount / 2;
        keys = ReadUShortArray(reader, segmentCount);
        // This ushort between keys and offsets is skipped; WriteTable writes 0 in its place.
        reader.ReadUShort();
        offsets = ReadUShortArray(reader, segmentCount);
        // Read as signed so negative values survive; LookupPages wraps the sums with & 65535.
        lengths = ReadShortArray(reader, segmentCount);
        sizes = ReadUShortArray(reader, segmentCount);

        int end = start + length;
        int remaining = end - (int)reader.Source().Position;
        // Reads ushorts up to start + length, plus two more if four bytes past the end exist:
        // start 100, length 56 and position 148 give 4, or 6 in a stream of at least 160 bytes.
        int glyphCount = Math.Max(0, remaining / 2);
        if (end + 4 <= reader.Source().Length)
        {
            glyphCount += 2;
        }
        extras = ReadUShortArray(reader, glyphCount);
    }

    private void ReadSegmentedTable(BinaryStreamReader2 reader)
    {
        reader.ReadUShort();
        reader.ReadUShort();
        reader.ReadInt();
        reader.ReadInt();
        int groupCount = reader.ReadInt();

        lookup = new GlyphVisitor();
        for (int group = 0; group < groupCount; group++)
        {
            int startChar = reader.ReadInt();
            int endChar = reader.ReadInt();
            int glyph = reader.ReadInt();

            if (startChar > endChar || startChar < 0 || glyph < 0 || endChar > 0x10FFFF)
            {
                throw new InvalidOperationException(RecordTableEnumerator.b("", 2));
            }

            // Consecutive codes get consecutive values: the group 65..67 starting from 10 maps
            // those codes to 10, 11 and 12.
            for (int code = startChar; code <= endChar; code++)
            {
                lookup[code] = glyph++;
            }
        }
        lookup[65535] = 0;
    }

    internal IndexedCellTable LookupPages(CellFormatTable entries, string name)
    {
        IndexedCellTable result = new IndexedCellTable();

        // Pairs held in lookup are inserted first, then every code of every segment; each
        // PageMargins with Top 0 is passed to SetRoot.
        if (lookup != null && lookup.abbv() > 0)
        {
            for (int index = 0; index < lookup.abbv(); index++)
            {
                int key = lookup.abby(index);
                int value = (int)lookup.abbv(index);
                ValuePair info = entries.GetEntry(value);
                PageMargins margins = new PageMargins(key, value, info.Row, info.Column);
                result.Insert(margins);
                if (margins.Top == 0)
                {
                    result.SetRoot(margins);
                }
            }
        }

        int segmentCount = keys.Length;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            for (int code = offsets[segment]; code <= keys[segment]; code++)
            {
                int glyph;
                if (code == 65535)
                {
                    glyph = 0;
                }
                else
                {
                    int rangeOffset = sizes[segment];
                    if (rangeOffset == 0)
                    {
                        // The value is the code plus lengths, wrapped to 16 bits: 65 with -29
                        // gives 36, and 65500 with 100 gives 64.
                        glyph = (code + lengths[segment]) & 65535;
                        if (glyph == 65535)
                        {
                            glyph = 0;
                        }
                    }
                    else if (rangeOffset == 65535)
                    {
                        glyph = 0;
                    }
                    else
                    {
                        int distance = code - offsets[segment];
                        // Counts from the segment's sizes entry into extras: 4 segments, segment
                        // 1, sizes 8 and distance 2 give 4 + 2 - 4 + 1 = 3; an index outside
                        // extras gives 0.
                        int glyphIndex = sizes[segment] / 2 + distance - segmentCount + segment;
                        glyph = (glyphIndex >= 0 && glyphIndex < extras.Length) ? extras[glyphIndex] : 0;
                        if (glyph != 0)
                        {
                            glyph = (glyph + lengths[segment]) & 65535;
                        }
                    }
                }

                ValuePair entry = entries.GetEntry(glyph);
                int key = code;
                // With fewer than 255 entries, codes above 61440 keep only their low 12 bits as
                // the key, so 61505 becomes 65.
                if (entries.Entries.Length < 255 && code > 61440 && code != 65535)
                {
                    key &= 4095;
                }

                PageMargins margins = new PageMargins(key, glyph, entry.Row, entry.Column);
                result.Insert(margins);
                if (margins.Top == 0)
                {
                    result.SetRoot(margins);
                }
            }
        }

        return result;
    }

    internal void BuildLookup(GlyphVisitor source)
    {
        // A non-empty lookup is simply replaced, and the segment arrays stay as they are.
        if (lookup != null && lookup.abbv() > 0)
        {
            lookup = source;
            return;
        }

        // Otherwise the source's last pair must map 65535 to 0, or the method throws.
        int last = source.abbv() - 1;
        if (source.abby(last) != 65535)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 7));
        }
        if ((int)source.abbv(last) != 0)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 7));
        }

        int count = source.abbv();
        entryCount = count * 2;
        // For 5 pairs: capacity = 2 << floor(log2 5) = 8, shift = log2(4) = 2, and remainder = 10
        // - 8 = 2.
        capacity = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
        shift = (int)(Math.Log(capacity / 2d) / Math.Log(2d));
        remainder = 2 * count - capacity;
        keys = new int[count];
        offsets = new int[count];
        lengths = new int[count];
        sizes = new int[count];
        extras = new int[0];

        for (int index = 0; index < source.abbv(); index++)
        {
            int key = source.abby(index);
            int value = (int)source.abbv(index);
            // Each pair becomes a one-code segment with sizes 0 and lengths = value - key, so the
            // (code + lengths) & 65535 step in LookupPages gives back the value.
            keys[index] = key;
            offsets[index] = key;
            lengths[index] = value - key;
        }
    }

    internal override void Serialize(EndianWriter writer)
    {
        writer.WriteInt16(0);
        writer.WriteInt16(1);
        writer.WriteInt16(formatType);
        writer.WriteInt16(subType);
        // 12 is the size of this directory: two ushorts plus one entry of two ushorts and a
        // four-byte offset, so the table follows at once.
        writer.WriteUInt32(12u);
        WriteTable(writer);
    }

    private void WriteTable(EndianWriter writer)
    {
        writer.WriteInt16(4);
        // 16 bytes cover the seven header fields and the zero pad, and the four arrays of
        // entryCount / 2 shorts add entryCount * 4 bytes: entryCount 10 with no extras gives 56.
        int length = 16 + entryCount * 4 + extras.Length * 2;
        writer.WriteInt16(length);
        writer.WriteInt16(flags);
        writer.WriteInt16(entryCount);
        writer.WriteInt16(capacity);
        writer.WriteInt16(shift);
        writer.WriteInt16(remainder);
        WriteArray(keys, writer);
        writer.WriteInt16(0);
        WriteArray(offsets, writer);
        WriteArray(lengths, writer);
        WriteArray(sizes, writer);
        WriteArray(extras, writer);
    }

    private static int[] ReadUShortArray(BinaryStreamReader2 reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = reader.ReadUShort();
        }
        return values;
    }

    private static int[] ReadShortArray(BinaryStreamReader2 reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = reader.ReadShort();
        }
        return values;
    }

    private static void WriteArray(int[] values, EndianWriter writer)
    {
        foreach (int value in values)
        {
            writer.WriteInt16(value);
        }
    }
}
