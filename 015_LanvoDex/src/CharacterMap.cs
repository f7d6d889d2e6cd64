/*
 * Reads pair values from a big-endian stream into a Hashtable keyed by IntPair2 of two 16-bit ids,
 * each holding a signed 16-bit value. ReadTable walks the subtable headers and passes only
 * qualifying ones to ReadEntries, which fills one shared table, so a later pair replaces an
 * earlier identical one.
 */
using System.Collections;

internal class CharacterMap
{
    private const int HorizontalFlag = 1;

    private const int MinimumFlag = 2;

    private const int CrossStreamFlag = 4;

    private readonly Hashtable table;

    [System.Runtime.CompilerServices.SpecialName]
    public Hashtable Table()
    {
        return table;
    }

    public CharacterMap(Hashtable table)
    {
        this.table = table;
    }

    public CharacterMap() : this(new Hashtable())
    {
    }

    public static CharacterMap ReadTable(BigEndianReader3 reader)
    {
        // The leading field is skipped; the next gives the subtable count.
        reader.ReadBigEndianUInt16();
        int count = reader.ReadBigEndianUInt16();
        Hashtable hashtable = new Hashtable();
        for (int i = 0; i < count; i++)
        {
            long position = reader.BaseStream.Position;
            reader.ReadBigEndianUInt16();
            int length = reader.ReadBigEndianUInt16();
            int coverage = reader.ReadBigEndianUInt16();
            bool horizontal = BitUtilities.AnyBitSet(coverage, 1);
            bool minimum = BitUtilities.AnyBitSet(coverage, 2);
            bool crossStream = BitUtilities.AnyBitSet(coverage, 4);
            int format = (coverage & 65280) >> 8;
            // Only format 0 subtables with bit 1 set and bits 2 and 4 clear are parsed.
            if (format == 0 && horizontal && !minimum && !crossStream)
            {
                ReadEntries(reader, hashtable);
            }
            // Seeks from the saved header start whether or not it was parsed, e.g. a subtable at
            // 100 with length 20 leaves the stream at 120.
            reader.BaseStream.Position = position + length;
        }
        return new CharacterMap(hashtable);
    }

    private static void ReadEntries(BigEndianReader3 reader, Hashtable entries)
    {
        int count = reader.ReadBigEndianUInt16();
        // Three header fields after the pair count are skipped.
        reader.ReadBigEndianUInt16();
        reader.ReadBigEndianUInt16();
        reader.ReadBigEndianUInt16();
        for (int i = 0; i < count; i++)
        {
            int left = reader.ReadBigEndianUInt16();
            int right = reader.ReadBigEndianUInt16();
            int value = reader.ReadBigEndianInt16();
            IntPair2 key = new IntPair2(left, right);
            entries[key] = value;
        }
    }
}
