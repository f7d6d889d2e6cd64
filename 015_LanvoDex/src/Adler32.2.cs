/*
 * Computes an Adler-32 style checksum over a byte range, continuing from an earlier value. The
 * value is split into two 16-bit sums, bytes are added block by block with a modulo reduction
 * after each block, and the sums are packed back together. All state is static and set by the
 * static constructor.
 */
using System.Runtime.CompilerServices;

internal sealed class Adler32
{
	static Adler32()
	{
		Adler32.Modulus = 65521;
		Adler32.MaxBlockLength = 5552;
	}

	public Adler32()
	{
	}

	internal static long Update(long adler, byte[] buffer, int offset, int length)
	{
		long sum1 = adler & 65535L;
		long sum2 = adler >> 16 & 65535L;
		// A null buffer returns 1, whatever adler was passed in.
		if (buffer == null)
		{
			return 1L;
		}
		while (length > 0)
		{
			// Blocks are capped so the sums are reduced at least once every MaxBlockLength bytes;
			// for example, a length of 6000 gives blocks of 5552 and 448.
			int blockLength = (length < Adler32.MaxBlockLength) ? length : Adler32.MaxBlockLength;
			length -= blockLength;
			// Sixteen bytes are handled per pass, and the loop below takes the rest of the block.
			while (blockLength >= 16)
			{
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				blockLength -= 16;
			}
			while (blockLength != 0)
			{
				sum1 += (long)((int)buffer[offset++] & 255);
				sum2 += sum1;
				blockLength--;
			}
			sum1 %= (long)Adler32.Modulus;
			sum2 %= (long)Adler32.Modulus;
		}
		// Example: adler 1 and the single byte 97 give sum1 = 98 and sum2 = 98, so the result is
		// 98 << 16 | 98 = 6422626. With length 0 the loop is skipped and the two masked input sums
		// are repacked unreduced.
		return sum2 << 16 | sum1;
	}

	private static int Modulus;

	private static int MaxBlockLength;
}
