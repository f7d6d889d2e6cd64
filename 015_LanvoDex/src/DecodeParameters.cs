/*
 * Decodes one packed coordinate pair. The low seven bits of a format byte pick one of 128 fixed
 * rows, and each row gives how many bytes the pair occupies, how many bits hold x and y, and the
 * offset and sign applied to each. The high bit becomes a flag on the record. DecodeVectors reads
 * the remaining bytes from a BigEndianReader3, splits them with a BitReader2 and writes the two
 * signed 16-bit results into a TableRecord. The rows are built once in the static constructor and
 * are only read afterwards.
 */
using System;
using System.IO;

class DecodeParameters
{
	/// <summary>
	/// Reads byteCount - 1 bytes from src, because the format byte arrives separately as fmt. From
	/// those bits x is read first and then y, and each becomes sign * (raw + offset). Example: fmt
	/// 0x15 selects row 21, (2, 4,4, 1,1, 1,-1), so one byte is read. If its first four bits give x
	/// = 3 and the next four give y = 5, then abth = 1 * (3 + 1) = 4 and abti = -1 * (5 + 1) = -6.
	/// Flag is true because bit 7 is clear.
	/// </summary>
	public static void DecodeVectors(BigEndianReader3 src, byte fmt, TableRecord desc)
	{
		// Flag is true when bit 7 of fmt is clear and false when it is set.
		desc.Flag = (fmt & 0x80) == 0;
		// Masking with 0x7F gives 0 to 127, which always falls inside the 128-row table.
		int index = fmt & 0x7F;
		DecodeParameters transform = transforms[index];
		byte[] bits = src.ReadBytes(transform.byteCount - 1);
		MemoryStream stream = new MemoryStream(bits);
		try
		{
			BitReader2 r = new BitReader2(stream, true);

			// In rows 0 to 19 one axis has zero bits and a sign of 0, so that axis comes out 0
			// whatever this read returns.
			long x = r.ReadBits(transform.xBits);
			long y = r.ReadBits(transform.yBits);

			// Possible magnitudes per group of rows are 0 to 1279 for the 8-bit single-axis rows,
			// 1 to 64 for the 4-bit rows and 1 to 768 for the 8+8-bit rows.
			desc.abth = (System.Int16)(transform.xSign * (x + transform.xOffset));
			desc.abti = (System.Int16)(transform.ySign * (y + transform.yOffset));
		}
		finally
		{
			stream.Dispose();
		}
	}


    /// <summary>
    /// Builds the rows in index order. Rows 0-9 use y only, with 8 bits and offsets 0, 256, 512,
    /// 768 and 1024, each with sign -1 then +1, and rows 10-19 do the same for x. Rows 20-83 split
    /// one byte into 4-bit x and y with offsets 1, 17, 33 and 49. Rows 84-119 use 8+8 bits with
    /// offsets 1, 257 and 513. Rows 120-123 use 12+12 bits and rows 124-127 use 16+16 bits, both
    /// with no offset. Within each offset pair, the signs for x and y cycle (-1,-1), (+1,-1),
    /// (-1,+1), (+1,+1). Each row's bits exactly fill its byteCount - 1 bytes.
    /// </summary>
    static DecodeParameters()
    {
        transforms = new DecodeParameters[] {
            new DecodeParameters(2, 0*2,8, 0, 0, 0, -1),
            new DecodeParameters(2, 0*2,8, 0, 0, 0, 1),
            new DecodeParameters(2, 0*2,8, 0, 256, 0, -1),
            new DecodeParameters(2, 0*2,8, 0, 256, 0, 1),
            new DecodeParameters(2, 0*2,8, 0, 512, 0, -1),
            new DecodeParameters(2, 0*2,8, 0, 512, 0, 1),
            new DecodeParameters(2, 0*2,8, 0, 768, 0, -1),
            new DecodeParameters(2, 0*2,8, 0, 768, 0, 1),
            new DecodeParameters(2, 0*2,8, 0, 1024, 0, -1),
            new DecodeParameters(2, 0*2,8, 0, 1024, 0, 1),
            new DecodeParameters(2, 8,0*2, 0, 0, -1, 0),
            new DecodeParameters(2, 8,0*2, 0, 0, 1, 0),
            new DecodeParameters(2, 8,0*2, 256, 0, -1, 0),
            new DecodeParameters(2, 8,0*2, 256, 0, 1, 0),
            new DecodeParameters(2, 8,0*2, 512, 0, -1, 0),
            new DecodeParameters(2, 8,0*2, 512, 0, 1, 0),
            new DecodeParameters(2, 8,0*2, 768, 0, -1, 0),
            new DecodeParameters(2, 8,0*2, 768, 0, 1, 0),
            new DecodeParameters(2, 8,0*2, 1024, 0, -1, 0),
            new DecodeParameters(2, 8,0*2, 1024, 0, 1, 0),
            new DecodeParameters(2, 4,4, 1,1, -1,-1),
            new DecodeParameters(2, 4,4, 1,1, 1,-1),
            new DecodeParameters(2, 4,4, 1,1,-1, 1),
            new DecodeParameters(2, 4,4, 1,1, 1, 1),
            new DecodeParameters(2, 4,4, 1,17, -1,-1),
            new DecodeParameters(2, 4,4, 1,17, 1,-1),
            new DecodeParameters(2, 4,4, 1,17,-1, 1),
            new DecodeParameters(2, 4,4, 1,17, 1, 1),
            new DecodeParameters(2, 4,4, 1,33, -1,-1),
            new DecodeParameters(2, 4,4, 1,33, 1,-1),
            new DecodeParameters(2, 4,4, 1,33,-1, 1),
            new DecodeParameters(2, 4,4, 1,33, 1, 1),
            new DecodeParameters(2, 4,4, 1,49, -1,-1),
            new DecodeParameters(2, 4,4, 1,49, 1,-1),
            new DecodeParameters(2, 4,4, 1,49,-1, 1),
            new DecodeParameters(2, 4,4, 1,49, 1, 1),
            new DecodeParameters(2, 4,4, 17,1, -1,-1),
            new DecodeParameters(2, 4,4, 17,1, 1,-1),
            new DecodeParameters(2, 4,4, 17,1,-1, 1),
            new DecodeParameters(2, 4,4, 17,1, 1, 1),
            new DecodeParameters(2, 4,4, 17,17, -1,-1),
            new DecodeParameters(2, 4,4, 17,17, 1,-1),
            new DecodeParameters(2, 4,4, 17,17,-1, 1),
            new DecodeParameters(2, 4,4, 17,17, 1, 1),
            new DecodeParameters(2, 4,4, 17,33, -1,-1),
            new DecodeParameters(2, 4,4, 17,33, 1,-1),
            new DecodeParameters(2, 4,4, 17,33,-1, 1),
            new DecodeParameters(2, 4,4, 17,33, 1, 1),
            new DecodeParameters(2, 4,4, 17,49, -1,-1),
            new DecodeParameters(2, 4,4, 17,49, 1,-1),
            new DecodeParameters(2, 4,4, 17,49,-1, 1),
            new DecodeParameters(2, 4,4, 17,49, 1, 1),
            new DecodeParameters(2, 4,4, 33,1, -1,-1),
            new DecodeParameters(2, 4,4, 33,1, 1,-1),
            new DecodeParameters(2, 4,4, 33,1,-1, 1),
            new DecodeParameters(2, 4,4, 33,1, 1, 1),
            new DecodeParameters(2, 4,4, 33,17, -1,-1),
            new DecodeParameters(2, 4,4, 33,17, 1,-1),
            new DecodeParameters(2, 4,4, 33,17,-1, 1),
            new DecodeParameters(2, 4,4, 33,17, 1, 1),
            new DecodeParameters(2, 4,4, 33,33, -1,-1),
            new DecodeParameters(2, 4,4, 33,33, 1,-1),
            new DecodeParameters(2, 4,4, 33,33,-1, 1),
            new DecodeParameters(2, 4,4, 33,33, 1, 1),
            new DecodeParameters(2, 4,4, 33,49, -1,-1),
            new DecodeParameters(2, 4,4, 33,49, 1,-1),
            new DecodeParameters(2, 4,4, 33,49,-1, 1),
            new DecodeParameters(2, 4,4, 33,49, 1, 1),
            new DecodeParameters(2, 4,4, 49,1, -1,-1),
            new DecodeParameters(2, 4,4, 49,1, 1,-1),
            new DecodeParameters(2, 4,4, 49,1,-1, 1),
            new DecodeParameters(2, 4,4, 49,1, 1, 1),
            new DecodeParameters(2, 4,4, 49,17, -1,-1),
            new DecodeParameters(2, 4,4, 49,17, 1,-1),
            new DecodeParameters(2, 4,4, 49,17,-1, 1),
            new DecodeParameters(2, 4,4, 49,17, 1, 1),
            new DecodeParameters(2, 4,4, 49,33, -1,-1),
            new DecodeParameters(2, 4,4, 49,33, 1,-1),
            new DecodeParameters(2, 4,4, 49,33,-1, 1),
            new DecodeParameters(2, 4,4, 49,33, 1, 1),
            new DecodeParameters(2, 4,4, 49,49, -1,-1),
            new DecodeParameters(2, 4,4, 49,49, 1,-1),
            new DecodeParameters(2, 4,4, 49,49,-1, 1),
            new DecodeParameters(2, 4,4, 49,49, 1, 1),
            new DecodeParameters(3, 8,8,1,1, -1,-1),
            new DecodeParameters(3, 8,8,1,1, 1, -1),
            new DecodeParameters(3, 8,8,1,1, -1,1),
            new DecodeParameters(3, 8,8,1,1, 1, 1),
            new DecodeParameters(3, 8,8,1,257, -1,-1),
            new DecodeParameters(3, 8,8,1,257, 1, -1),
            new DecodeParameters(3, 8,8,1,257, -1,1),
            new DecodeParameters(3, 8,8,1,257, 1, 1),
            new DecodeParameters(3, 8,8,1,513, -1,-1),
            new DecodeParameters(3, 8,8,1,513, 1, -1),
            new DecodeParameters(3, 8,8,1,513, -1,1),
            new DecodeParameters(3, 8,8,1,513, 1, 1),
            new DecodeParameters(3, 8,8,257,1, -1,-1),
            new DecodeParameters(3, 8,8,257,1, 1, -1),
            new DecodeParameters(3, 8,8,257,1, -1,1),
            new DecodeParameters(3, 8,8,257,1, 1, 1),
            new DecodeParameters(3, 8,8,257,257, -1,-1),
            new DecodeParameters(3, 8,8,257,257, 1, -1),
            new DecodeParameters(3, 8,8,257,257, -1,1),
            new DecodeParameters(3, 8,8,257,257, 1, 1),
            new DecodeParameters(3, 8,8,257,513, -1,-1),
            new DecodeParameters(3, 8,8,257,513, 1, -1),
            new DecodeParameters(3, 8,8,257,513, -1,1),
            new DecodeParameters(3, 8,8,257,513, 1, 1),
            new DecodeParameters(3, 8,8,513,1, -1,-1),
            new DecodeParameters(3, 8,8,513,1, 1, -1),
            new DecodeParameters(3, 8,8,513,1, -1,1),
            new DecodeParameters(3, 8,8,513,1, 1, 1),
            new DecodeParameters(3, 8,8,513,257, -1,-1),
            new DecodeParameters(3, 8,8,513,257, 1, -1),
            new DecodeParameters(3, 8,8,513,257, -1,1),
            new DecodeParameters(3, 8,8,513,257, 1, 1),
            new DecodeParameters(3, 8,8,513,513, -1,-1),
            new DecodeParameters(3, 8,8,513,513, 1, -1),
            new DecodeParameters(3, 8,8,513,513, -1,1),
            new DecodeParameters(3, 8,8,513,513, 1, 1),

            new DecodeParameters(4, 12,12, 0, 0, -1,-1),
            new DecodeParameters(4, 12,12, 0, 0, 1,-1),
            new DecodeParameters(4, 12,12, 0, 0,-1, 1),
            new DecodeParameters(4, 12,12, 0, 0, 1, 1),
            new DecodeParameters(5, 16,16, 0, 0, -1,-1),
            new DecodeParameters(5, 16,16, 0, 0, 1, -1),
            new DecodeParameters(5, 16,16, 0, 0, -1,1),
            new DecodeParameters(5, 16,16, 0, 0, 1, 1),
        };
    }

    /// <summary>
    /// Arguments are stored by position, whatever the parameter names say: the second and third
    /// become xBits and yBits, the fourth and fifth xOffset and yOffset, and the sixth and seventh
    /// xSign and ySign. The table rows therefore read as (size, xBits, yBits, xOffset, yOffset,
    /// xSign, ySign).
    /// </summary>
    private DecodeParameters(int size, int ry, int rx, int yoff, int xoff, int sx, int sy)
    {
        byteCount = size;
        xBits = ry;
        yBits = rx;
        xOffset = yoff;
        yOffset = xoff;
        xSign = sx;
        ySign = sy;
    }
        


    /// <summary>
    /// Indexed by the low seven bits of the format byte and filled only by the static constructor.
    /// </summary>
    private static readonly DecodeParameters[] transforms;

    /// <summary>
    /// Total bytes of an encoded pair counting the format byte, which is why DecodeVectors reads
    /// one fewer.
    /// </summary>
    private readonly int byteCount;
    /// <summary>
    /// A sign of 0 forces that axis to 0. An offset is added to the raw bits before the sign is
    /// applied.
    /// </summary>
    private readonly int xOffset, yOffset, xBits, xSign, yBits, ySign;
}
