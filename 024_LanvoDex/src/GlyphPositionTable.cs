/*
 * Decodes a flag byte plus a few following bytes into an (afea, afeb) pair, using a fixed table of
 * 128 formats. The low seven bits of the flag pick the format, and the top bit sets afdz. Each
 * format gives how many bits each axis takes, an offset added to the raw value, and a sign.
 */
using System.IO;


internal class GlyphPositionTable
{
	/// <summary>
	/// Filled once by the static constructor. It is indexed by flag &amp; 0x7F, so all 128 slots
	/// must be present.
	/// </summary>
	private static readonly GlyphPositionTable[] Table;

	/// <summary>
	/// Total size of the encoded pair including the flag byte itself, which is why DecodePosition
	/// reads ByteCount - 1 bytes.
	/// </summary>
	private readonly int ByteCount;

	private readonly int XOffset;

	private readonly int YOffset;

	/// <summary>
	/// Bit width of the x value. It is 0 for formats that store only y.
	/// </summary>
	private readonly int XBits;

	/// <summary>
	/// Multiplier of -1, 0 or 1. Zero forces the axis to 0 whatever the raw bits are.
	/// </summary>
	private readonly int XSign;

	private readonly int YBits;

	private readonly int YSign;

	private GlyphPositionTable(int byteCount, int xBits, int yBits, int xOffset, int yOffset, int xSign, int ySign)
	{
		ByteCount = byteCount;
		XBits = xBits;
		YBits = yBits;
		XOffset = xOffset;
		YOffset = yOffset;
		XSign = xSign;
		YSign = ySign;
	}

	/// <summary>
	/// The flag has already been read by the caller. Only the remaining bytes are taken from input,
	/// and X bits are read before Y bits.
	/// </summary>
	public static void DecodePosition(BinaryInput input, byte flag, CodeEntry entry)
	{
		// afdz is true when bit 7 of the flag is clear.
		entry.afdz = (flag & 0x80) == 0;
		int index = (flag & 0x7F);
		GlyphPositionTable format = Table[index];
		byte[] buffer = input.abrq(format.ByteCount - 1);
		using (MemoryStream stream = new MemoryStream(buffer))
		{
			BitReader2 bits = new BitReader2(stream, true);
			long x = bits.ReadBits(format.XBits);
			long y = bits.ReadBits(format.YBits);
			// Example: flag 0x85 selects index 5 with yBits 8, yOffset 512, ySign 1 and xSign 0. A
			// following byte 16 gives afeb = 16 + 512 = 528 and afea = 0, and afdz is false.
			entry.afea = (short)(format.XSign * (x + (long)format.XOffset));
			entry.afeb = (short)(format.YSign * (y + (long)format.YOffset));
		}
	}

	static GlyphPositionTable()
	{
		// Layout: indices 0 to 9 are y-only with 8 bits and offsets 0 to 1024 in steps of 256; 10
		// to 19 are the same for x. Indices 20 to 83 use 4+4 bits with offsets 1, 17, 33 or 49,
		// which cover magnitudes 1 to 64. Indices 84 to 119 use 8+8 bits with offsets 1, 257 or
		// 513. Indices 120 to 123 use 12+12 bits and 124 to 127 use 16+16 bits, both with no
		// offset. Within each group, consecutive entries cycle through the four sign pairs.
		Table = new GlyphPositionTable[128]
		{
			new GlyphPositionTable(2, 0, 8, 0, 0, 0, -1),
			new GlyphPositionTable(2, 0, 8, 0, 0, 0, 1),
			new GlyphPositionTable(2, 0, 8, 0, 256, 0, -1),
			new GlyphPositionTable(2, 0, 8, 0, 256, 0, 1),
			new GlyphPositionTable(2, 0, 8, 0, 512, 0, -1),
			new GlyphPositionTable(2, 0, 8, 0, 512, 0, 1),
			new GlyphPositionTable(2, 0, 8, 0, 768, 0, -1),
			new GlyphPositionTable(2, 0, 8, 0, 768, 0, 1),
			new GlyphPositionTable(2, 0, 8, 0, 1024, 0, -1),
			new GlyphPositionTable(2, 0, 8, 0, 1024, 0, 1),
			new GlyphPositionTable(2, 8, 0, 0, 0, -1, 0),
			new GlyphPositionTable(2, 8, 0, 0, 0, 1, 0),
			new GlyphPositionTable(2, 8, 0, 256, 0, -1, 0),
			new GlyphPositionTable(2, 8, 0, 256, 0, 1, 0),
			new GlyphPositionTable(2, 8, 0, 512, 0, -1, 0),
			new GlyphPositionTable(2, 8, 0, 512, 0, 1, 0),
			new GlyphPositionTable(2, 8, 0, 768, 0, -1, 0),
			new GlyphPositionTable(2, 8, 0, 768, 0, 1, 0),
			new GlyphPositionTable(2, 8, 0, 1024, 0, -1, 0),
			new GlyphPositionTable(2, 8, 0, 1024, 0, 1, 0),
			new GlyphPositionTable(2, 4, 4, 1, 1, -1, -1),
			new GlyphPositionTable(2, 4, 4, 1, 1, 1, -1),
			new GlyphPositionTable(2, 4, 4, 1, 1, -1, 1),
			new GlyphPositionTable(2, 4, 4, 1, 1, 1, 1),
			new GlyphPositionTable(2, 4, 4, 1, 17, -1, -1),
			new GlyphPositionTable(2, 4, 4, 1, 17, 1, -1),
			new GlyphPositionTable(2, 4, 4, 1, 17, -1, 1),
			new GlyphPositionTable(2, 4, 4, 1, 17, 1, 1),
			new GlyphPositionTable(2, 4, 4, 1, 33, -1, -1),
			new GlyphPositionTable(2, 4, 4, 1, 33, 1, -1),
			new GlyphPositionTable(2, 4, 4, 1, 33, -1, 1),
			new GlyphPositionTable(2, 4, 4, 1, 33, 1, 1),
			new GlyphPositionTable(2, 4, 4, 1, 49, -1, -1),
			new GlyphPositionTable(2, 4, 4, 1, 49, 1, -1),
			new GlyphPositionTable(2, 4, 4, 1, 49, -1, 1),
			new GlyphPositionTable(2, 4, 4, 1, 49, 1, 1),
			new GlyphPositionTable(2, 4, 4, 17, 1, -1, -1),
			new GlyphPositionTable(2, 4, 4, 17, 1, 1, -1),
			new GlyphPositionTable(2, 4, 4, 17, 1, -1, 1),
			new GlyphPositionTable(2, 4, 4, 17, 1, 1, 1),
			new GlyphPositionTable(2, 4, 4, 17, 17, -1, -1),
			new GlyphPositionTable(2, 4, 4, 17, 17, 1, -1),
			new GlyphPositionTable(2, 4, 4, 17, 17, -1, 1),
			new GlyphPositionTable(2, 4, 4, 17, 17, 1, 1),
			new GlyphPositionTable(2, 4, 4, 17, 33, -1, -1),
			new GlyphPositionTable(2, 4, 4, 17, 33, 1, -1),
			new GlyphPositionTable(2, 4, 4, 17, 33, -1, 1),
			new GlyphPositionTable(2, 4, 4, 17, 33, 1, 1),
			new GlyphPositionTable(2, 4, 4, 17, 49, -1, -1),
			new GlyphPositionTable(2, 4, 4, 17, 49, 1, -1),
			new GlyphPositionTable(2, 4, 4, 17, 49, -1, 1),
			new GlyphPositionTable(2, 4, 4, 17, 49, 1, 1),
			new GlyphPositionTable(2, 4, 4, 33, 1, -1, -1),
			new GlyphPositionTable(2, 4, 4, 33, 1, 1, -1),
			new GlyphPositionTable(2, 4, 4, 33, 1, -1, 1),
			new GlyphPositionTable(2, 4, 4, 33, 1, 1, 1),
			new GlyphPositionTable(2, 4, 4, 33, 17, -1, -1),
			new GlyphPositionTable(2, 4, 4, 33, 17, 1, -1),
			new GlyphPositionTable(2, 4, 4, 33, 17, -1, 1),
			new GlyphPositionTable(2, 4, 4, 33, 17, 1, 1),
			new GlyphPositionTable(2, 4, 4, 33, 33, -1, -1),
			new GlyphPositionTable(2, 4, 4, 33, 33, 1, -1),
			new GlyphPositionTable(2, 4, 4, 33, 33, -1, 1),
			new GlyphPositionTable(2, 4, 4, 33, 33, 1, 1),
			new GlyphPositionTable(2, 4, 4, 33, 49, -1, -1),
			new GlyphPositionTable(2, 4, 4, 33, 49, 1, -1),
			new GlyphPositionTable(2, 4, 4, 33, 49, -1, 1),
			new GlyphPositionTable(2, 4, 4, 33, 49, 1, 1),
			new GlyphPositionTable(2, 4, 4, 49, 1, -1, -1),
			new GlyphPositionTable(2, 4, 4, 49, 1, 1, -1),
			new GlyphPositionTable(2, 4, 4, 49, 1, -1, 1),
			new GlyphPositionTable(2, 4, 4, 49, 1, 1, 1),
			new GlyphPositionTable(2, 4, 4, 49, 17, -1, -1),
			new GlyphPositionTable(2, 4, 4, 49, 17, 1, -1),
			new GlyphPositionTable(2, 4, 4, 49, 17, -1, 1),
			new GlyphPositionTable(2, 4, 4, 49, 17, 1, 1),
			new GlyphPositionTable(2, 4, 4, 49, 33, -1, -1),
			new GlyphPositionTable(2, 4, 4, 49, 33, 1, -1),
			new GlyphPositionTable(2, 4, 4, 49, 33, -1, 1),
			new GlyphPositionTable(2, 4, 4, 49, 33, 1, 1),
			new GlyphPositionTable(2, 4, 4, 49, 49, -1, -1),
			new GlyphPositionTable(2, 4, 4, 49, 49, 1, -1),
			new GlyphPositionTable(2, 4, 4, 49, 49, -1, 1),
			new GlyphPositionTable(2, 4, 4, 49, 49, 1, 1),
			new GlyphPositionTable(3, 8, 8, 1, 1, -1, -1),
			new GlyphPositionTable(3, 8, 8, 1, 1, 1, -1),
			new GlyphPositionTable(3, 8, 8, 1, 1, -1, 1),
			new GlyphPositionTable(3, 8, 8, 1, 1, 1, 1),
			new GlyphPositionTable(3, 8, 8, 1, 257, -1, -1),
			new GlyphPositionTable(3, 8, 8, 1, 257, 1, -1),
			new GlyphPositionTable(3, 8, 8, 1, 257, -1, 1),
			new GlyphPositionTable(3, 8, 8, 1, 257, 1, 1),
			new GlyphPositionTable(3, 8, 8, 1, 513, -1, -1),
			new GlyphPositionTable(3, 8, 8, 1, 513, 1, -1),
			new GlyphPositionTable(3, 8, 8, 1, 513, -1, 1),
			new GlyphPositionTable(3, 8, 8, 1, 513, 1, 1),
			new GlyphPositionTable(3, 8, 8, 257, 1, -1, -1),
			new GlyphPositionTable(3, 8, 8, 257, 1, 1, -1),
			new GlyphPositionTable(3, 8, 8, 257, 1, -1, 1),
			new GlyphPositionTable(3, 8, 8, 257, 1, 1, 1),
			new GlyphPositionTable(3, 8, 8, 257, 257, -1, -1),
			new GlyphPositionTable(3, 8, 8, 257, 257, 1, -1),
			new GlyphPositionTable(3, 8, 8, 257, 257, -1, 1),
			new GlyphPositionTable(3, 8, 8, 257, 257, 1, 1),
			new GlyphPositionTable(3, 8, 8, 257, 513, -1, -1),
			new GlyphPositionTable(3, 8, 8, 257, 513, 1, -1),
			new GlyphPositionTable(3, 8, 8, 257, 513, -1, 1),
			new GlyphPositionTable(3, 8, 8, 257, 513, 1, 1),
			new GlyphPositionTable(3, 8, 8, 513, 1, -1, -1),
			new GlyphPositionTable(3, 8, 8, 513, 1, 1, -1),
			new GlyphPositionTable(3, 8, 8, 513, 1, -1, 1),
			new GlyphPositionTable(3, 8, 8, 513, 1, 1, 1),
			new GlyphPositionTable(3, 8, 8, 513, 257, -1, -1),
			new GlyphPositionTable(3, 8, 8, 513, 257, 1, -1),
			new GlyphPositionTable(3, 8, 8, 513, 257, -1, 1),
			new GlyphPositionTable(3, 8, 8, 513, 257, 1, 1),
			new GlyphPositionTable(3, 8, 8, 513, 513, -1, -1),
			new GlyphPositionTable(3, 8, 8, 513, 513, 1, -1),
			new GlyphPositionTable(3, 8, 8, 513, 513, -1, 1),
			new GlyphPositionTable(3, 8, 8, 513, 513, 1, 1),
			new GlyphPositionTable(4, 12, 12, 0, 0, -1, -1),
			new GlyphPositionTable(4, 12, 12, 0, 0, 1, -1),
			new GlyphPositionTable(4, 12, 12, 0, 0, -1, 1),
			new GlyphPositionTable(4, 12, 12, 0, 0, 1, 1),
			new GlyphPositionTable(5, 16, 16, 0, 0, -1, -1),
			new GlyphPositionTable(5, 16, 16, 0, 0, 1, -1),
			new GlyphPositionTable(5, 16, 16, 0, 0, -1, 1),
			new GlyphPositionTable(5, 16, 16, 0, 0, 1, 1)
		};
	}
}
