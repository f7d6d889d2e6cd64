/*
 * Parses a table of subtables into one Hashtable that maps each pair of 16-bit values, keyed as an
 * Interval, to a signed adjustment. Read walks the subtable headers and hands each qualifying
 * subtable to ReadPairs, which adds its entries to the same shared table; the finished table is
 * wrapped in a new PairMap.
 */
using System.Collections;

class PairMap
{
    public PairMap(Hashtable A_0)
    {
        this.pairs = A_0;
    }

    public PairMap() : this(new Hashtable())
    {
    }

    public Hashtable Table()
    {
        return this.pairs;
    }

    public static PairMap Read(FontStreamReader A_0)
    {
        A_0.ReadUInt16();
        int num = A_0.ReadUInt16();
        Hashtable hashtable = new Hashtable();
        int i = 0;
        while (i < num)
        {
            // The position is taken before the subtable's own fields, so the declared length is
            // measured from the subtable's start.
            long position = A_0.BaseStream().Position;
            A_0.ReadUInt16();
            int num2 = A_0.ReadUInt16();
            int num3 = A_0.ReadUInt16();
            bool isHorizontal = Bits.HasFlag(num3, 1);
            bool isMinimum = Bits.HasFlag(num3, 2);
            bool isCrossStream = Bits.HasFlag(num3, 4);
            int num4 = (num3 & 65280) >> 8;
            // Only format 0 (the high byte of the coverage word) with the horizontal bit set and
            // the minimum and cross-stream bits clear is parsed; coverage 0x0001 qualifies, while
            // 0x0101 (format 1) or 0x0003 (minimum bit set) is skipped.
            if (num4 == 0 && isHorizontal && !isMinimum && !isCrossStream)
            {
                ReadPairs(A_0, hashtable);
            }
            // Seeking to start plus the declared length steps over skipped subtables and any
            // trailing bytes, so the next header is read at the right place.
            A_0.BaseStream().Position = position + (long)num2;
            i++;
        }
        return new PairMap(hashtable);
    }

    private static void ReadPairs(FontStreamReader A_0, Hashtable A_1)
    {
        int num = A_0.ReadUInt16();
        A_0.ReadUInt16();
        A_0.ReadUInt16();
        A_0.ReadUInt16();
        for (int i = 0; i < num; i++)
        {
            int a = A_0.ReadUInt16();
            int num2 = A_0.ReadUInt16();
            short num3 = A_0.ReadInt16();
            // A later entry with the same two values overwrites the earlier one.
            A_1[new Interval(a, num2)] = (int)num3;
        }
    }

    private const int HorizontalFlag = 1;

    private const int MinimumFlag = 2;

    private const int CrossStreamFlag = 4;

    private readonly Hashtable pairs;
}
