/*
 * Decodes one packed outline point from a flag byte and the bytes that follow it. The flag's high
 * bit marks off-curve points, and its low seven bits pick one of 128 fixed layouts in a static
 * table. Each layout gives the number of bytes the point takes (counting the flag), the bit widths
 * for X and Y, a base added to each raw value, and a sign for each axis. DecodeOffset reads the
 * remaining bytes, splits them into an X field and then a Y field, and writes the signed results
 * into the given GlyphPoint.
 */
using System.IO;



internal class OffsetTableEntry
{
	/// <summary>
	/// Indexed by flags &amp; 127. It holds exactly 128 entries, so every index the mask can
	/// produce is in range.
	/// </summary>
	private static readonly OffsetTableEntry[] Table;

	/// <summary>
	/// Total size including the flag byte, so DecodeOffset reads one byte fewer. Each entry's bit
	/// widths fill those bytes exactly; for example, 4 bytes hold 12+12 bits.
	/// </summary>
	private readonly int byteCount;

	/// <summary>
	/// Added to the raw X bits before the sign is applied, which gives each layout its own
	/// magnitude band; for example, a base of 256 with 8 bits covers 256 to 511.
	/// </summary>
	private readonly int deltaX;

	/// <summary>
	/// Works like deltaX for Y; a base of 1, 17, 33 or 49 with 4 bits gives bands of 16 values
	/// starting at 1.
	/// </summary>
	private readonly int deltaY;

	/// <summary>
	/// Zero for layouts that carry only a Y value.
	/// </summary>
	private readonly int xBits;

	/// <summary>
	/// Either -1, 1 or 0; zero forces X to 0 whatever was read.
	/// </summary>
	private readonly int xSign;

	/// <summary>
	/// Zero for layouts that carry only an X value.
	/// </summary>
	private readonly int yBits;

	/// <summary>
	/// Works like xSign for Y.
	/// </summary>
	private readonly int ySign;

	static OffsetTableEntry()
	{
		// Layout groups in order: 10 Y-only one-byte layouts, 10 X-only one-byte layouts, 64
		// one-byte nibble pairs, 36 two-byte, 4 three-byte and 4 four-byte payloads. Within each
		// base pair the four sign combinations follow the order given by the last two arguments.
		OffsetTableEntry.Table = new OffsetTableEntry[]
		{
			new OffsetTableEntry(2, 0, 8, 0, 0, 0, -1),
			new OffsetTableEntry(2, 0, 8, 0, 0, 0, 1),
			new OffsetTableEntry(2, 0, 8, 0, 256, 0, -1),
			new OffsetTableEntry(2, 0, 8, 0, 256, 0, 1),
			new OffsetTableEntry(2, 0, 8, 0, 512, 0, -1),
			new OffsetTableEntry(2, 0, 8, 0, 512, 0, 1),
			new OffsetTableEntry(2, 0, 8, 0, 768, 0, -1),
			new OffsetTableEntry(2, 0, 8, 0, 768, 0, 1),
			new OffsetTableEntry(2, 0, 8, 0, 1024, 0, -1),
			new OffsetTableEntry(2, 0, 8, 0, 1024, 0, 1),
			new OffsetTableEntry(2, 8, 0, 0, 0, -1, 0),
			new OffsetTableEntry(2, 8, 0, 0, 0, 1, 0),
			new OffsetTableEntry(2, 8, 0, 256, 0, -1, 0),
			new OffsetTableEntry(2, 8, 0, 256, 0, 1, 0),
			new OffsetTableEntry(2, 8, 0, 512, 0, -1, 0),
			new OffsetTableEntry(2, 8, 0, 512, 0, 1, 0),
			new OffsetTableEntry(2, 8, 0, 768, 0, -1, 0),
			new OffsetTableEntry(2, 8, 0, 768, 0, 1, 0),
			new OffsetTableEntry(2, 8, 0, 1024, 0, -1, 0),
			new OffsetTableEntry(2, 8, 0, 1024, 0, 1, 0),
			new OffsetTableEntry(2, 4, 4, 1, 1, -1, -1),
			new OffsetTableEntry(2, 4, 4, 1, 1, 1, -1),
			new OffsetTableEntry(2, 4, 4, 1, 1, -1, 1),
			new OffsetTableEntry(2, 4, 4, 1, 1, 1, 1),
			new OffsetTableEntry(2, 4, 4, 1, 17, -1, -1),
			new OffsetTableEntry(2, 4, 4, 1, 17, 1, -1),
			new OffsetTableEntry(2, 4, 4, 1, 17, -1, 1),
			new OffsetTableEntry(2, 4, 4, 1, 17, 1, 1),
			new OffsetTableEntry(2, 4, 4, 1, 33, -1, -1),
			new OffsetTableEntry(2, 4, 4, 1, 33, 1, -1),
			new OffsetTableEntry(2, 4, 4, 1, 33, -1, 1),
			new OffsetTableEntry(2, 4, 4, 1, 33, 1, 1),
			new OffsetTableEntry(2, 4, 4, 1, 49, -1, -1),
			new OffsetTableEntry(2, 4, 4, 1, 49, 1, -1),
			new OffsetTableEntry(2, 4, 4, 1, 49, -1, 1),
			new OffsetTableEntry(2, 4, 4, 1, 49, 1, 1),
			new OffsetTableEntry(2, 4, 4, 17, 1, -1, -1),
			new OffsetTableEntry(2, 4, 4, 17, 1, 1, -1),
			new OffsetTableEntry(2, 4, 4, 17, 1, -1, 1),
			new OffsetTableEntry(2, 4, 4, 17, 1, 1, 1),
			new OffsetTableEntry(2, 4, 4, 17, 17, -1, -1),
			new OffsetTableEntry(2, 4, 4, 17, 17, 1, -1),
			new OffsetTableEntry(2, 4, 4, 17, 17, -1, 1),
			new OffsetTableEntry(2, 4, 4, 17, 17, 1, 1),
			new OffsetTableEntry(2, 4, 4, 17, 33, -1, -1),
			new OffsetTableEntry(2, 4, 4, 17, 33, 1, -1),
			new OffsetTableEntry(2, 4, 4, 17, 33, -1, 1),
			new OffsetTableEntry(2, 4, 4, 17, 33, 1, 1),
			new OffsetTableEntry(2, 4, 4, 17, 49, -1, -1),
			new OffsetTableEntry(2, 4, 4, 17, 49, 1, -1),
			new OffsetTableEntry(2, 4, 4, 17, 49, -1, 1),
			new OffsetTableEntry(2, 4, 4, 17, 49, 1, 1),
			new OffsetTableEntry(2, 4, 4, 33, 1, -1, -1),
			new OffsetTableEntry(2, 4, 4, 33, 1, 1, -1),
			new OffsetTableEntry(2, 4, 4, 33, 1, -1, 1),
			new OffsetTableEntry(2, 4, 4, 33, 1, 1, 1),
			new OffsetTableEntry(2, 4, 4, 33, 17, -1, -1),
			new OffsetTableEntry(2, 4, 4, 33, 17, 1, -1),
			new OffsetTableEntry(2, 4, 4, 33, 17, -1, 1),
			new OffsetTableEntry(2, 4, 4, 33, 17, 1, 1),
			new OffsetTableEntry(2, 4, 4, 33, 33, -1, -1),
			new OffsetTableEntry(2, 4, 4, 33, 33, 1, -1),
			new OffsetTableEntry(2, 4, 4, 33, 33, -1, 1),
			new OffsetTableEntry(2, 4, 4, 33, 33, 1, 1),
			new OffsetTableEntry(2, 4, 4, 33, 49, -1, -1),
			new OffsetTableEntry(2, 4, 4, 33, 49, 1, -1),
			new OffsetTableEntry(2, 4, 4, 33, 49, -1, 1),
			new OffsetTableEntry(2, 4, 4, 33, 49, 1, 1),
			new OffsetTableEntry(2, 4, 4, 49, 1, -1, -1),
			new OffsetTableEntry(2, 4, 4, 49, 1, 1, -1),
			new OffsetTableEntry(2, 4, 4, 49, 1, -1, 1),
			new OffsetTableEntry(2, 4, 4, 49, 1, 1, 1),
			new OffsetTableEntry(2, 4, 4, 49, 17, -1, -1),
			new OffsetTableEntry(2, 4, 4, 49, 17, 1, -1),
			new OffsetTableEntry(2, 4, 4, 49, 17, -1, 1),
			new OffsetTableEntry(2, 4, 4, 49, 17, 1, 1),
			new OffsetTableEntry(2, 4, 4, 49, 33, -1, -1),
			new OffsetTableEntry(2, 4, 4, 49, 33, 1, -1),
			new OffsetTableEntry(2, 4, 4, 49, 33, -1, 1),
			new OffsetTableEntry(2, 4, 4, 49, 33, 1, 1),
			new OffsetTableEntry(2, 4, 4, 49, 49, -1, -1),
			new OffsetTableEntry(2, 4, 4, 49, 49, 1, -1),
			new OffsetTableEntry(2, 4, 4, 49, 49, -1, 1),
			new OffsetTableEntry(2, 4, 4, 49, 49, 1, 1),
			new OffsetTableEntry(3, 8, 8, 1, 1, -1, -1),
			new OffsetTableEntry(3, 8, 8, 1, 1, 1, -1),
			new OffsetTableEntry(3, 8, 8, 1, 1, -1, 1),
			new OffsetTableEntry(3, 8, 8, 1, 1, 1, 1),
			new OffsetTableEntry(3, 8, 8, 1, 257, -1, -1),
			new OffsetTableEntry(3, 8, 8, 1, 257, 1, -1),
			new OffsetTableEntry(3, 8, 8, 1, 257, -1, 1),
			new OffsetTableEntry(3, 8, 8, 1, 257, 1, 1),
			new OffsetTableEntry(3, 8, 8, 1, 513, -1, -1),
			new OffsetTableEntry(3, 8, 8, 1, 513, 1, -1),
			new OffsetTableEntry(3, 8, 8, 1, 513, -1, 1),
			new OffsetTableEntry(3, 8, 8, 1, 513, 1, 1),
			new OffsetTableEntry(3, 8, 8, 257, 1, -1, -1),
			new OffsetTableEntry(3, 8, 8, 257, 1, 1, -1),
			new OffsetTableEntry(3, 8, 8, 257, 1, -1, 1),
			new OffsetTableEntry(3, 8, 8, 257, 1, 1, 1),
			new OffsetTableEntry(3, 8, 8, 257, 257, -1, -1),
			new OffsetTableEntry(3, 8, 8, 257, 257, 1, -1),
			new OffsetTableEntry(3, 8, 8, 257, 257, -1, 1),
			new OffsetTableEntry(3, 8, 8, 257, 257, 1, 1),
			new OffsetTableEntry(3, 8, 8, 257, 513, -1, -1),
			new OffsetTableEntry(3, 8, 8, 257, 513, 1, -1),
			new OffsetTableEntry(3, 8, 8, 257, 513, -1, 1),
			new OffsetTableEntry(3, 8, 8, 257, 513, 1, 1),
			new OffsetTableEntry(3, 8, 8, 513, 1, -1, -1),
			new OffsetTableEntry(3, 8, 8, 513, 1, 1, -1),
			new OffsetTableEntry(3, 8, 8, 513, 1, -1, 1),
			new OffsetTableEntry(3, 8, 8, 513, 1, 1, 1),
			new OffsetTableEntry(3, 8, 8, 513, 257, -1, -1),
			new OffsetTableEntry(3, 8, 8, 513, 257, 1, -1),
			new OffsetTableEntry(3, 8, 8, 513, 257, -1, 1),
			new OffsetTableEntry(3, 8, 8, 513, 257, 1, 1),
			new OffsetTableEntry(3, 8, 8, 513, 513, -1, -1),
			new OffsetTableEntry(3, 8, 8, 513, 513, 1, -1),
			new OffsetTableEntry(3, 8, 8, 513, 513, -1, 1),
			new OffsetTableEntry(3, 8, 8, 513, 513, 1, 1),
			new OffsetTableEntry(4, 12, 12, 0, 0, -1, -1),
			new OffsetTableEntry(4, 12, 12, 0, 0, 1, -1),
			new OffsetTableEntry(4, 12, 12, 0, 0, -1, 1),
			new OffsetTableEntry(4, 12, 12, 0, 0, 1, 1),
			new OffsetTableEntry(5, 16, 16, 0, 0, -1, -1),
			new OffsetTableEntry(5, 16, 16, 0, 0, 1, -1),
			new OffsetTableEntry(5, 16, 16, 0, 0, -1, 1),
			new OffsetTableEntry(5, 16, 16, 0, 0, 1, 1)
		};
	}

	/// <summary>
	/// Arguments are byteCount, xBits, yBits, deltaX, deltaY, xSign, ySign; table rows must keep
	/// that order.
	/// </summary>
	private OffsetTableEntry(int byteCount, int xBits, int yBits, int deltaX, int deltaY, int xSign, int ySign)
	{
		this.byteCount = byteCount;
		this.xBits = xBits;
		this.yBits = yBits;
		this.deltaX = deltaX;
		this.deltaY = deltaY;
		this.xSign = xSign;
		this.ySign = ySign;
	}

	public static void DecodeOffset(FontBinaryReader reader, byte flags, GlyphPoint point)
	{
		// A clear bit 7 means on-curve, so flags 0x95 and 0x15 share a layout and differ only in
		// this value.
		point.OnCurve = ((flags & 128) == 0);
		int index = (int)(flags & 127);
		OffsetTableEntry entry = OffsetTableEntry.Table[index];
		// Reads between one and four bytes, because every byteCount in the table is 2 to 5.
		byte[] data = reader.ReadBytes(entry.byteCount - 1);
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BitReader bitReader = new BitReader(memoryStream, true);
			// X bits are read before Y bits from the same buffer.
			long dx = bitReader.ReadBits(entry.xBits);
			long dy = bitReader.ReadBits(entry.yBits);
			// Worked case: flags 21 picks (2,4,4,1,1,1,-1). With raw nibbles 3 and 5, X = 1*(3+1)
			// = 4 and Y = -1*(5+1) = -6.
			point.X = (short)(entry.xSign * (dx + entry.deltaX));
			point.Y = (short)(entry.ySign * (dy + entry.deltaY));
		}
	}
}
