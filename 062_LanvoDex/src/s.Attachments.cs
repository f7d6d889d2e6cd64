/*
 * Decodes one point's position from a flags byte and the bytes that follow it. The low seven bits
 * of the flags select one of 128 entries in a fixed table. Each entry gives the point's total byte
 * count including the flags byte, the bit widths of the x and y magnitudes, a bias for each, and a
 * sign for each axis. ReadPosition reads the remaining bytes, takes x bits then y bits from them,
 * and stores the biased, signed results on the point.
 */
using System;

internal class PositionEntry
{
    /// <summary>
    /// Indexes 0-9 carry only y (8 bits, bias 256 times index / 2), and 10-19 carry only x in the
    /// same way. Indexes 20-83 split one byte into 4 and 4 bits with biases 1, 17, 33 or 49 (index
    /// 20 + 16 * x band + 4 * y band + signs). Indexes 84-119 split two bytes into 8 and 8 bits
    /// with biases 1, 257 or 513, 120-123 use 12 bits per axis and 124-127 use 16, both unbiased.
    /// In single-axis entries an even index means sign -1. In four-way groups the lowest index bit
    /// picks the x sign and the next the y sign, minus when clear.
    /// </summary>
    private static readonly PositionEntry[] positions = (new[]
        {
            new PositionEntry(2, 0, 8, 0, 0, 0, -1),
            new PositionEntry(2, 0, 8, 0, 0, 0, 1),
            new PositionEntry(2, 0, 8, 0, 256, 0, -1),
            new PositionEntry(2, 0, 8, 0, 256, 0, 1),
            new PositionEntry(2, 0, 8, 0, 512, 0, -1),
            new PositionEntry(2, 0, 8, 0, 512, 0, 1),
            new PositionEntry(2, 0, 8, 0, 768, 0, -1),
            new PositionEntry(2, 0, 8, 0, 768, 0, 1),
            new PositionEntry(2, 0, 8, 0, 1024, 0, -1),
            new PositionEntry(2, 0, 8, 0, 1024, 0, 1),
            new PositionEntry(2, 8, 0, 0, 0, -1, 0),
            new PositionEntry(2, 8, 0, 0, 0, 1, 0),
            new PositionEntry(2, 8, 0, 256, 0, -1, 0),
            new PositionEntry(2, 8, 0, 256, 0, 1, 0),
            new PositionEntry(2, 8, 0, 512, 0, -1, 0),
            new PositionEntry(2, 8, 0, 512, 0, 1, 0),
            new PositionEntry(2, 8, 0, 768, 0, -1, 0),
            new PositionEntry(2, 8, 0, 768, 0, 1, 0),
            new PositionEntry(2, 8, 0, 1024, 0, -1, 0),
            new PositionEntry(2, 8, 0, 1024, 0, 1, 0),
            new PositionEntry(2, 4, 4, 1, 1, -1, -1),
            new PositionEntry(2, 4, 4, 1, 1, 1, -1),
            new PositionEntry(2, 4, 4, 1, 1, -1, 1),
            new PositionEntry(2, 4, 4, 1, 1, 1, 1),
            new PositionEntry(2, 4, 4, 1, 17, -1, -1),
            new PositionEntry(2, 4, 4, 1, 17, 1, -1),
            new PositionEntry(2, 4, 4, 1, 17, -1, 1),
            new PositionEntry(2, 4, 4, 1, 17, 1, 1),
            new PositionEntry(2, 4, 4, 1, 33, -1, -1),
            new PositionEntry(2, 4, 4, 1, 33, 1, -1),
            new PositionEntry(2, 4, 4, 1, 33, -1, 1),
            new PositionEntry(2, 4, 4, 1, 33, 1, 1),
            new PositionEntry(2, 4, 4, 1, 49, -1, -1),
            new PositionEntry(2, 4, 4, 1, 49, 1, -1),
            new PositionEntry(2, 4, 4, 1, 49, -1, 1),
            new PositionEntry(2, 4, 4, 1, 49, 1, 1),
            new PositionEntry(2, 4, 4, 17, 1, -1, -1),
            new PositionEntry(2, 4, 4, 17, 1, 1, -1),
            new PositionEntry(2, 4, 4, 17, 1, -1, 1),
            new PositionEntry(2, 4, 4, 17, 1, 1, 1),
            new PositionEntry(2, 4, 4, 17, 17, -1, -1),
            new PositionEntry(2, 4, 4, 17, 17, 1, -1),
            new PositionEntry(2, 4, 4, 17, 17, -1, 1),
            new PositionEntry(2, 4, 4, 17, 17, 1, 1),
            new PositionEntry(2, 4, 4, 17, 33, -1, -1),
            new PositionEntry(2, 4, 4, 17, 33, 1, -1),
            new PositionEntry(2, 4, 4, 17, 33, -1, 1),
            new PositionEntry(2, 4, 4, 17, 33, 1, 1),
            new PositionEntry(2, 4, 4, 17, 49, -1, -1),
            new PositionEntry(2, 4, 4, 17, 49, 1, -1),
            new PositionEntry(2, 4, 4, 17, 49, -1, 1),
            new PositionEntry(2, 4, 4, 17, 49, 1, 1),
            new PositionEntry(2, 4, 4, 33, 1, -1, -1),
            new PositionEntry(2, 4, 4, 33, 1, 1, -1),
            new PositionEntry(2, 4, 4, 33, 1, -1, 1),
            new PositionEntry(2, 4, 4, 33, 1, 1, 1),
            new PositionEntry(2, 4, 4, 33, 17, -1, -1),
            new PositionEntry(2, 4, 4, 33, 17, 1, -1),
            new PositionEntry(2, 4, 4, 33, 17, -1, 1),
            new PositionEntry(2, 4, 4, 33, 17, 1, 1),
            new PositionEntry(2, 4, 4, 33, 33, -1, -1),
            new PositionEntry(2, 4, 4, 33, 33, 1, -1),
            new PositionEntry(2, 4, 4, 33, 33, -1, 1),
            new PositionEntry(2, 4, 4, 33, 33, 1, 1),
            new PositionEntry(2, 4, 4, 33, 49, -1, -1),
            new PositionEntry(2, 4, 4, 33, 49, 1, -1),
            new PositionEntry(2, 4, 4, 33, 49, -1, 1),
            new PositionEntry(2, 4, 4, 33, 49, 1, 1),
            new PositionEntry(2, 4, 4, 49, 1, -1, -1),
            new PositionEntry(2, 4, 4, 49, 1, 1, -1),
            new PositionEntry(2, 4, 4, 49, 1, -1, 1),
            new PositionEntry(2, 4, 4, 49, 1, 1, 1),
            new PositionEntry(2, 4, 4, 49, 17, -1, -1),
            new PositionEntry(2, 4, 4, 49, 17, 1, -1),
            new PositionEntry(2, 4, 4, 49, 17, -1, 1),
            new PositionEntry(2, 4, 4, 49, 17, 1, 1),
            new PositionEntry(2, 4, 4, 49, 33, -1, -1),
            new PositionEntry(2, 4, 4, 49, 33, 1, -1),
            new PositionEntry(2, 4, 4, 49, 33, -1, 1),
            new PositionEntry(2, 4, 4, 49, 33, 1, 1),
            new PositionEntry(2, 4, 4, 49, 49, -1, -1),
            new PositionEntry(2, 4, 4, 49, 49, 1, -1),
            new PositionEntry(2, 4, 4, 49, 49, -1, 1),
            new PositionEntry(2, 4, 4, 49, 49, 1, 1),
            new PositionEntry(3, 8, 8, 1, 1, -1, -1),
            new PositionEntry(3, 8, 8, 1, 1, 1, -1),
            new PositionEntry(3, 8, 8, 1, 1, -1, 1),
            new PositionEntry(3, 8, 8, 1, 1, 1, 1),
            new PositionEntry(3, 8, 8, 1, 257, -1, -1),
            new PositionEntry(3, 8, 8, 1, 257, 1, -1),
            new PositionEntry(3, 8, 8, 1, 257, -1, 1),
            new PositionEntry(3, 8, 8, 1, 257, 1, 1),
            new PositionEntry(3, 8, 8, 1, 513, -1, -1),
            new PositionEntry(3, 8, 8, 1, 513, 1, -1),
            new PositionEntry(3, 8, 8, 1, 513, -1, 1),
            new PositionEntry(3, 8, 8, 1, 513, 1, 1),
            new PositionEntry(3, 8, 8, 257, 1, -1, -1),
            new PositionEntry(3, 8, 8, 257, 1, 1, -1),
            new PositionEntry(3, 8, 8, 257, 1, -1, 1),
            new PositionEntry(3, 8, 8, 257, 1, 1, 1),
            new PositionEntry(3, 8, 8, 257, 257, -1, -1),
            new PositionEntry(3, 8, 8, 257, 257, 1, -1),
            new PositionEntry(3, 8, 8, 257, 257, -1, 1),
            new PositionEntry(3, 8, 8, 257, 257, 1, 1),
            new PositionEntry(3, 8, 8, 257, 513, -1, -1),
            new PositionEntry(3, 8, 8, 257, 513, 1, -1),
            new PositionEntry(3, 8, 8, 257, 513, -1, 1),
            new PositionEntry(3, 8, 8, 257, 513, 1, 1),
            new PositionEntry(3, 8, 8, 513, 1, -1, -1),
            new PositionEntry(3, 8, 8, 513, 1, 1, -1),
            new PositionEntry(3, 8, 8, 513, 1, -1, 1),
            new PositionEntry(3, 8, 8, 513, 1, 1, 1),
            new PositionEntry(3, 8, 8, 513, 257, -1, -1),
            new PositionEntry(3, 8, 8, 513, 257, 1, -1),
            new PositionEntry(3, 8, 8, 513, 257, -1, 1),
            new PositionEntry(3, 8, 8, 513, 257, 1, 1),
            new PositionEntry(3, 8, 8, 513, 513, -1, -1),
            new PositionEntry(3, 8, 8, 513, 513, 1, -1),
            new PositionEntry(3, 8, 8, 513, 513, -1, 1),
            new PositionEntry(3, 8, 8, 513, 513, 1, 1),
            new PositionEntry(4, 12, 12, 0, 0, -1, -1),
            new PositionEntry(4, 12, 12, 0, 0, 1, -1),
            new PositionEntry(4, 12, 12, 0, 0, -1, 1),
            new PositionEntry(4, 12, 12, 0, 0, 1, 1),
            new PositionEntry(5, 16, 16, 0, 0, -1, -1),
            new PositionEntry(5, 16, 16, 0, 0, 1, -1),
            new PositionEntry(5, 16, 16, 0, 0, -1, 1),
            new PositionEntry(5, 16, 16, 0, 0, 1, 1)
        });
    /// <summary>
    /// Counts the flags byte too. In every entry xBits + yBits equals 8 * (byteCount - 1), so the
    /// bits fill the read bytes exactly.
    /// </summary>
    private readonly int byteCount;
    /// <summary>
    /// Bias added to the read x magnitude before the sign is applied; deltaY does the same for y.
    /// </summary>
    private readonly int deltaX;
    private readonly int deltaY;
    private readonly int xBits;
    /// <summary>
    /// Multiplier of -1, 1 or 0; 0 forces that axis to zero whatever was read.
    /// </summary>
    private readonly int xSign;
    private readonly int yBits;
    private readonly int ySign;
    private PositionEntry(int byteCount, int xBits, int yBits, int deltaX, int deltaY, int xSign, int ySign)
    {
        this.byteCount = byteCount;
        this.xBits = xBits;
        this.yBits = yBits;
        this.deltaX = deltaX;
        this.deltaY = deltaY;
        this.xSign = xSign;
        this.ySign = ySign;
    }
    /// <summary>
    /// Reads byteCount - 1 bytes for the entry chosen by flags and sets IsCompressed, Offset and
    /// Length on the point. The flags byte is included in byteCount but is not read here.
    /// </summary>
    public static void ReadPosition(BigEndianReader2 reader, Byte flags, GlyphPoint point)
    {
        // IsCompressed is true when the top flag bit is clear.
        point.IsCompressed = (flags&128)==0;
        // Masking to seven bits keeps the index within the 128 table entries.
        int index = flags & 127;
        var entry = positions[index];
        var data = reader.ReadByteArray(entry.byteCount-1);
        using (var stream = new System.IO.MemoryStream(data))
        {
            // Bits come only from the bytes just read, x first and then y. Bit order within them
            // is up to BitReader.
            var bitReader = new BitReader(stream, true);
            var x = bitReader.ReadBits(entry.xBits);
            var y = bitReader.ReadBits(entry.yBits);
            // x goes to Offset and y to Length. For index 21 (bias 1, x sign +1, y sign -1),
            // reading 3 and 10 gives Offset 4 and Length -11.
            point.Offset = (short) (entry.xSign * (x + entry.deltaX));
            point.Length = (short) (entry.ySign * (y + entry.deltaY));
        }
    }
}
