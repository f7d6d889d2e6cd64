/// <summary>
/// Computes an Adler-32 checksum incrementally. Update unpacks a running value into a low sum of
/// bytes and a high sum of those running sums, folds in length bytes starting at index, and packs
/// the two back together. Passing 1 on the first call lets calls chain over consecutive buffers.
/// </summary>
internal sealed class Adler32
{
	private const int Base = 65521;

	/// <summary>
	/// Both sums are reduced modulo Base once per block of at most this many bytes, not after every
	/// byte.
	/// </summary>
	private const int MaxBlock = 5552;

	internal long Update(long adler, byte[] buffer, int index, int length)
	{
		if (buffer == null)
		{
			return 1L;
		}
		long low = adler & 0xFFFF;
		long high = (adler >> 16) & 0xFFFF;
		while (length > 0)
		{
			int count;
			if (length < MaxBlock)
			{
				count = length;
			}
			else
			{
				count = MaxBlock;
			}
			length -= count;
			while (count >= 16)
			{
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				low += buffer[index++] & 255;
				high += low;
				count -= 16;
			}
			if (count != 0)
			{
				do
				{
					low += buffer[index++] & 255;
					high += low;
				}
				while (--count != 0);
			}
			low %= Base;
			high %= Base;
		}
		// Starting from 1, the single byte 97 gives low 98 and high 98, which packs to 0x00620062.
		return (high << 16) | low;
	}
}
