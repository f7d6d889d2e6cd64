/*
 * Decodes a point from a flag byte and a few following bytes by looking up one of 128 fixed
 * entries. The flag's high bit sets abnu, and its low seven bits pick the entry. That entry gives
 * how many bytes to read, how many bits afta takes for x and then y, an offset added to each value
 * and a sign multiplied in. The results are stored as shorts in abnv and abnw.
 */
using System;

class OffsetTable2
{
    /// <summary>
    /// Layout by index: 0–19 use byteCount 2 with one axis given 0 bits and sign 0; 20–83 use 4 and
    /// 4 bits with deltas from 1, 17, 33, 49; 84–119 use byteCount 3 with 8 and 8 bits and deltas
    /// 1, 257, 513; 120–123 and 124–127 use 12 and 16 bits with no delta. In every four-entry run
    /// with both signs set, the signs cycle (-1,-1), (1,-1), (-1,1), (1,1).
    /// </summary>
    private static readonly OffsetTable2[] entries =
    {
        new OffsetTable2(2, 0, 8, 0, 0, 0, -1),
        new OffsetTable2(2, 0, 8, 0, 0, 0, 1),
        new OffsetTable2(2, 0, 8, 0, 256, 0, -1),
        new OffsetTable2(2, 0, 8, 0, 256, 0, 1),
        new OffsetTable2(2, 0, 8, 0, 512, 0, -1),
        new OffsetTable2(2, 0, 8, 0, 512, 0, 1),
        new OffsetTable2(2, 0, 8, 0, 768, 0, -1),
        new OffsetTable2(2, 0, 8, 0, 768, 0, 1),
        new OffsetTable2(2, 0, 8, 0, 1024, 0, -1),
        new OffsetTable2(2, 0, 8, 0, 1024, 0, 1),
        new OffsetTable2(2, 8, 0, 0, 0, -1, 0),
        new OffsetTable2(2, 8, 0, 0, 0, 1, 0),
        new OffsetTable2(2, 8, 0, 256, 0, -1, 0),
        new OffsetTable2(2, 8, 0, 256, 0, 1, 0),
        new OffsetTable2(2, 8, 0, 512, 0, -1, 0),
        new OffsetTable2(2, 8, 0, 512, 0, 1, 0),
        new OffsetTable2(2, 8, 0, 768, 0, -1, 0),
        new OffsetTable2(2, 8, 0, 768, 0, 1, 0),
        new OffsetTable2(2, 8, 0, 1024, 0, -1, 0),
        new OffsetTable2(2, 8, 0, 1024, 0, 1, 0),
        new OffsetTable2(2, 4, 4, 1, 1, -1, -1),
        new OffsetTable2(2, 4, 4, 1, 1, 1, -1),
        new OffsetTable2(2, 4, 4, 1, 1, -1, 1),
        new OffsetTable2(2, 4, 4, 1, 1, 1, 1),
        new OffsetTable2(2, 4, 4, 1, 17, -1, -1),
        new OffsetTable2(2, 4, 4, 1, 17, 1, -1),
        new OffsetTable2(2, 4, 4, 1, 17, -1, 1),
        new OffsetTable2(2, 4, 4, 1, 17, 1, 1),
        new OffsetTable2(2, 4, 4, 1, 33, -1, -1),
        new OffsetTable2(2, 4, 4, 1, 33, 1, -1),
        new OffsetTable2(2, 4, 4, 1, 33, -1, 1),
        new OffsetTable2(2, 4, 4, 1, 33, 1, 1),
        new OffsetTable2(2, 4, 4, 1, 49, -1, -1),
        new OffsetTable2(2, 4, 4, 1, 49, 1, -1),
        new OffsetTable2(2, 4, 4, 1, 49, -1, 1),
        new OffsetTable2(2, 4, 4, 1, 49, 1, 1),
        new OffsetTable2(2, 4, 4, 17, 1, -1, -1),
        new OffsetTable2(2, 4, 4, 17, 1, 1, -1),
        new OffsetTable2(2, 4, 4, 17, 1, -1, 1),
        new OffsetTable2(2, 4, 4, 17, 1, 1, 1),
        new OffsetTable2(2, 4, 4, 17, 17, -1, -1),
        new OffsetTable2(2, 4, 4, 17, 17, 1, -1),
        new OffsetTable2(2, 4, 4, 17, 17, -1, 1),
        new OffsetTable2(2, 4, 4, 17, 17, 1, 1),
        new OffsetTable2(2, 4, 4, 17, 33, -1, -1),
        new OffsetTable2(2, 4, 4, 17, 33, 1, -1),
        new OffsetTable2(2, 4, 4, 17, 33, -1, 1),
        new OffsetTable2(2, 4, 4, 17, 33, 1, 1),
        new OffsetTable2(2, 4, 4, 17, 49, -1, -1),
        new OffsetTable2(2, 4, 4, 17, 49, 1, -1),
        new OffsetTable2(2, 4, 4, 17, 49, -1, 1),
        new OffsetTable2(2, 4, 4, 17, 49, 1, 1),
        new OffsetTable2(2, 4, 4, 33, 1, -1, -1),
        new OffsetTable2(2, 4, 4, 33, 1, 1, -1),
        new OffsetTable2(2, 4, 4, 33, 1, -1, 1),
        new OffsetTable2(2, 4, 4, 33, 1, 1, 1),
        new OffsetTable2(2, 4, 4, 33, 17, -1, -1),
        new OffsetTable2(2, 4, 4, 33, 17, 1, -1),
        new OffsetTable2(2, 4, 4, 33, 17, -1, 1),
        new OffsetTable2(2, 4, 4, 33, 17, 1, 1),
        new OffsetTable2(2, 4, 4, 33, 33, -1, -1),
        new OffsetTable2(2, 4, 4, 33, 33, 1, -1),
        new OffsetTable2(2, 4, 4, 33, 33, -1, 1),
        new OffsetTable2(2, 4, 4, 33, 33, 1, 1),
        new OffsetTable2(2, 4, 4, 33, 49, -1, -1),
        new OffsetTable2(2, 4, 4, 33, 49, 1, -1),
        new OffsetTable2(2, 4, 4, 33, 49, -1, 1),
        new OffsetTable2(2, 4, 4, 33, 49, 1, 1),
        new OffsetTable2(2, 4, 4, 49, 1, -1, -1),
        new OffsetTable2(2, 4, 4, 49, 1, 1, -1),
        new OffsetTable2(2, 4, 4, 49, 1, -1, 1),
        new OffsetTable2(2, 4, 4, 49, 1, 1, 1),
        new OffsetTable2(2, 4, 4, 49, 17, -1, -1),
        new OffsetTable2(2, 4, 4, 49, 17, 1, -1),
        new OffsetTable2(2, 4, 4, 49, 17, -1, 1),
        new OffsetTable2(2, 4, 4, 49, 17, 1, 1),
        new OffsetTable2(2, 4, 4, 49, 33, -1, -1),
        new OffsetTable2(2, 4, 4, 49, 33, 1, -1),
        new OffsetTable2(2, 4, 4, 49, 33, -1, 1),
        new OffsetTable2(2, 4, 4, 49, 33, 1, 1),
        new OffsetTable2(2, 4, 4, 49, 49, -1, -1),
        new OffsetTable2(2, 4, 4, 49, 49, 1, -1),
        new OffsetTable2(2, 4, 4, 49, 49, -1, 1),
        new OffsetTable2(2, 4, 4, 49, 49, 1, 1),
        new OffsetTable2(3, 8, 8, 1, 1, -1, -1),
        new OffsetTable2(3, 8, 8, 1, 1, 1, -1),
        new OffsetTable2(3, 8, 8, 1, 1, -1, 1),
        new OffsetTable2(3, 8, 8, 1, 1, 1, 1),
        new OffsetTable2(3, 8, 8, 1, 257, -1, -1),
        new OffsetTable2(3, 8, 8, 1, 257, 1, -1),
        new OffsetTable2(3, 8, 8, 1, 257, -1, 1),
        new OffsetTable2(3, 8, 8, 1, 257, 1, 1),
        new OffsetTable2(3, 8, 8, 1, 513, -1, -1),
        new OffsetTable2(3, 8, 8, 1, 513, 1, -1),
        new OffsetTable2(3, 8, 8, 1, 513, -1, 1),
        new OffsetTable2(3, 8, 8, 1, 513, 1, 1),
        new OffsetTable2(3, 8, 8, 257, 1, -1, -1),
        new OffsetTable2(3, 8, 8, 257, 1, 1, -1),
        new OffsetTable2(3, 8, 8, 257, 1, -1, 1),
        new OffsetTable2(3, 8, 8, 257, 1, 1, 1),
        new OffsetTable2(3, 8, 8, 257, 257, -1, -1),
        new OffsetTable2(3, 8, 8, 257, 257, 1, -1),
        new OffsetTable2(3, 8, 8, 257, 257, -1, 1),
        new OffsetTable2(3, 8, 8, 257, 257, 1, 1),
        new OffsetTable2(3, 8, 8, 257, 513, -1, -1),
        new OffsetTable2(3, 8, 8, 257, 513, 1, -1),
        new OffsetTable2(3, 8, 8, 257, 513, -1, 1),
        new OffsetTable2(3, 8, 8, 257, 513, 1, 1),
        new OffsetTable2(3, 8, 8, 513, 1, -1, -1),
        new OffsetTable2(3, 8, 8, 513, 1, 1, -1),
        new OffsetTable2(3, 8, 8, 513, 1, -1, 1),
        new OffsetTable2(3, 8, 8, 513, 1, 1, 1),
        new OffsetTable2(3, 8, 8, 513, 257, -1, -1),
        new OffsetTable2(3, 8, 8, 513, 257, 1, -1),
        new OffsetTable2(3, 8, 8, 513, 257, -1, 1),
        new OffsetTable2(3, 8, 8, 513, 257, 1, 1),
        new OffsetTable2(3, 8, 8, 513, 513, -1, -1),
        new OffsetTable2(3, 8, 8, 513, 513, 1, -1),
        new OffsetTable2(3, 8, 8, 513, 513, -1, 1),
        new OffsetTable2(3, 8, 8, 513, 513, 1, 1),
        new OffsetTable2(4, 12, 12, 0, 0, -1, -1),
        new OffsetTable2(4, 12, 12, 0, 0, 1, -1),
        new OffsetTable2(4, 12, 12, 0, 0, -1, 1),
        new OffsetTable2(4, 12, 12, 0, 0, 1, 1),
        new OffsetTable2(5, 16, 16, 0, 0, -1, -1),
        new OffsetTable2(5, 16, 16, 0, 0, 1, -1),
        new OffsetTable2(5, 16, 16, 0, 0, -1, 1),
        new OffsetTable2(5, 16, 16, 0, 0, 1, 1)
    };
    /// <summary>
    /// Decode reads byteCount - 1 bytes from the reader for this entry.
    /// </summary>
    private readonly int byteCount;
    /// <summary>
    /// Added to the value read for x before xSign is applied; deltaY does the same for y.
    /// </summary>
    private readonly int deltaX;
    private readonly int deltaY;
    private readonly int xBits;
    /// <summary>
    /// Either -1, 0 or 1 in the table; 0 makes the x result zero whatever was read, and ySign does
    /// the same for y.
    /// </summary>
    private readonly int xSign;
    private readonly int yBits;
    private readonly int ySign;
    /// <summary>
    /// Private, so the static table holds the only instances.
    /// </summary>
    private OffsetTable2(int byteCount, int xBits, int yBits, int deltaX, int deltaY, int xSign, int ySign)
    {
        this.byteCount = byteCount;
        this.xBits = xBits;
        this.yBits = yBits;
        this.deltaX = deltaX;
        this.deltaY = deltaY;
        this.xSign = xSign;
        this.ySign = ySign;
    }
    public static void Decode(DataReader reader, byte flag, BlockInfo point)
    {
        byte[] data;
        System.IO.MemoryStream stream;
        BitReader2 bits;
        long x;
        long y;
        // abnu is true when the flag's top bit is clear, independent of which entry is chosen.
        point.abnu = (flag & 128) == 0;
        // The mask keeps the index within 0–127, and the table has exactly 128 entries, so every
        // flag byte selects an entry.
        int index = flag & 127;
        OffsetTable2 entry = entries[index];
        // The fields come only from these bytes; the MemoryStream wraps them so BitReader2 cannot
        // read past this entry's data.
        data = reader.yjo(entry.byteCount - 1);
        stream = new System.IO.MemoryStream(data);
        try
        {
            bits = new BitReader2(stream, true);
            // x is read before y from the same bit stream; swapping these calls would change which
            // bits each axis gets.
            x = bits.afta(entry.xBits);
            y = bits.afta(entry.yBits);
            // Worked example: flag 3 gives abnu true and index 3, entry (2, 0, 8, 0, 256, 0, 1).
            // One byte is read. abnv = 0 * (x + 0) = 0, and with y = 5, abnw = 1 * (5 + 256) =
            // 261.
            point.abnv = (short)(entry.xSign * (x + entry.deltaX));
            point.abnw = (short)(entry.ySign * (y + entry.deltaY));
        }
        finally
        {
            // The stream is disposed in finally, so a read failure inside afta still releases it.
            if (stream != null)
                ((IDisposable)stream).Dispose();
        }
    }
}
