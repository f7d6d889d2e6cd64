/*
 * Reads a segmented character map into a per-code mapping and writes it back in the same group
 * layout. Read expands each start-to-end group into one entry per character code. Write emits one
 * single-code group per entry, so ranges read in come out split into individual codes.
 */
using System;

internal class SegmentedCharacterMapTable : CharacterMapTable
{
    private const int MaxCharacterCode = 0x10FFFF;

    private readonly int entryCount;

    public SegmentedCharacterMapTable(int platformId, int encodingId, SortedIntObjectList mapping, int entryCount) : base(platformId, encodingId, mapping)
    {
        this.entryCount = entryCount;
    }

    public int EntryCount
    {
        get { return entryCount; }
    }

    public static SegmentedCharacterMapTable Read(BinaryValueReader reader, MeasuredValues record)
    {
        reader.BaseStream.Position = record.GetTimestamp();
        reader.ReadUnsignedShort();
        reader.ReadUnsignedShort();
        reader.ReadSignedInt();
        int count = reader.ReadSignedInt();
        int groupCount = reader.ReadSignedInt();

        SortedIntObjectList mapping = new SortedIntObjectList();
        int i = 0;
        int previousEnd = -1;

        while (i < groupCount)
        {
            int start = reader.ReadSignedInt();
            int end = reader.ReadSignedInt();
            int glyph = reader.ReadSignedInt();

            // Groups must be non-negative, ordered start to end, within 0x10FFFF and strictly
            // ascending without overlap; any breach aborts the read.
            if (start > end || start < 0 || glyph < 0 || end > MaxCharacterCode || start <= previousEnd)
            {
                throw new InvalidOperationException("Bad cmap");
            }

            previousEnd = end;

            int code = start;

            while (code <= end)
            {
                // Codes in a group take consecutive glyphs: start 65, end 67 and glyph 10 map 65
                // to 10, 66 to 11 and 67 to 12.
                mapping[code] = glyph++;
                code++;
            }

            i++;
        }

        // Code 0xFFFF is set to glyph 0 after the groups, replacing any value a group gave it.
        mapping[0xFFFF] = 0;

        return new SegmentedCharacterMapTable(record.GetFirstValue(), record.GetSecondValue(), mapping, count);
    }

    public override void Write(BinaryOutput output)
    {
        output.WriteShort(12);
        output.WriteShort(0);

        // Length is the 16-byte header plus 12 bytes per group, so 3 entries give 52.
        output.WriteInt(16 + 12 * Mapping.Count);
        output.WriteInt(entryCount);
        output.WriteInt(Mapping.Count);

        for (int k = 0; k < Mapping.Count; k++)
        {
            int a = Mapping.GetKeyByIndex(k);
            int b = (int)Mapping.GetValueByIndex(k);

            output.WriteInt(a);
            output.WriteInt(a);
            output.WriteInt(b);
        }
    }
}
