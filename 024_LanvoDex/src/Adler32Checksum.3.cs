/// <summary>
/// Computes an Adler-32 checksum. The low 16 bits of adler seed sum a and the high 16 bits seed sum
/// b, and both sums are reduced modulo 65521 after each run of at most 5552 bytes. A null buffer
/// returns 1.
/// </summary>
internal sealed class Adler32Checksum
{
	private const int Base = 65521;

	private const int MaxBlock = 5552;

	internal long UpdateChecksum(long adler, byte[] buffer, int offset, int length)
	{
		if (buffer == null)
		{
			return 1L;
		}
		long a = adler & 0xFFFF;
		long b = adler >> 16 & 0xFFFF;
		while (length > 0)
		{
			int count = length < MaxBlock ? length : MaxBlock;
			length -= count;
			while (count >= 16)
			{
				for (int i = 0; i < 16; i++)
				{
					a += buffer[offset++] & 0xFF;
					b += a;
				}
				count -= 16;
			}
			while (count != 0)
			{
				a += buffer[offset++] & 0xFF;
				b += a;
				count--;
			}
			a %= Base;
			b %= Base;
		}
		return b << 16 | a;
	}
}
