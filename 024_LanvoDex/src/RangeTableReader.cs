/*
 * Maps characters to glyph numbers using ranges loaded from a ByteReader. ReadData must run before
 * MapCharacter, because until then the entries array is null.
 */
using System.Collections.Generic;

internal class RangeTableReader : UShortPair
{
    private byte[] data;

    private RangeEntry[] entries;

    public RangeTableReader()
        : base((ushort)3, (ushort)1)
    {
    }

    public RangeTableReader(ushort first, ushort second)
        : base(first, second)
    {
    }

    internal override void ReadData(ByteReader reader)
    {
        // Two leading values are read and thrown away, then a fixed block of 8192 bytes, before
        // the range count.
        reader.iff();
        reader.iff();
        data = new byte[8192];
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = reader.ifd();
        }
        uint count = reader.iff();
        List<RangeEntry> entryList = new List<RangeEntry>();
        // Each range takes three reads in the order Start, End, StartGlyph, and the count read
        // just before sets how many ranges follow.
        for (uint i = 0; i < count; i++)
        {
            RangeEntry entry = new RangeEntry();
            entry.Start = reader.iff();
            entry.End = reader.iff();
            entry.StartGlyph = reader.iff();
            entryList.Add(entry);
        }
        entries = entryList.ToArray();
        base.Apply(reader);
    }

    public override int MapCharacter(char character)
    {
        // A linear scan in which a hit returns StartGlyph plus the offset into the range. For
        // example, Start 65, End 90 and StartGlyph 10 map 'C' (67) to 12.
        for (int i = 0; i < entries.Length; i++)
        {
            RangeEntry entry = entries[i];
            if (character >= entry.Start && character <= entry.End)
            {
                return (int)entry.StartGlyph + character - (int)entry.Start;
            }
            // The scan stops at the first entry that begins after the character and returns 0, so
            // a miss is only reported correctly when the entries are in ascending order.
            if (character < entry.End && character < entry.Start)
            {
                return 0;
            }
        }
        return 0;
    }

    private class RangeEntry
    {
        public uint Start;

        public uint End;

        public uint StartGlyph;

        public RangeEntry()
        {
        }
    }
}
