/*
 * Decodes a signed count from bits: one bits are counted up to the first zero, and a non-zero
 * count then reads one more bit that makes it negative.
 */
using System.IO;

internal class ShortReader
{
	private readonly BitReader2 bitReader;

	public ShortReader(MemoryStream stream)
	{
		bitReader = new BitReader2(stream, false);
	}

	public short ReadInt16()
	{
		short result = 0;
		while (bitReader.ReadBit())
		{
			result++;
		}
		// Zero has no sign bit; for example, bits 1,1,0,1 yield -2.
		if (result > 0 && bitReader.ReadBit())
		{
			result *= -1;
		}
		return result;
	}
}
