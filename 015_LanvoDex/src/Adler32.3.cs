/*
 * Computes the Adler-32 checksum. UpdateChecksum folds more bytes into a running value, and
 * ComputeChecksum starts from 1, so sum1 is 1 and sum2 is 0.
 */
using System;

internal class Adler32
{
	private const int Shift = 16;

	private const int Base = 65521;

	/// <summary>
	/// Reducing every 3800 bytes keeps sum2 below about 2.1e9, so the uint sums cannot overflow
	/// before the modulo.
	/// </summary>
	private const int BlockSize = 3800;

	public static void UpdateChecksum(ref long checksum, byte[] buffer, int offset, int count)
	{
		uint value = (uint)checksum;
		uint sum1 = value & 0xFFFF;
		uint sum2 = value >> Shift;
		while (count > 0)
		{
			int blockLength = Math.Min(count, BlockSize);
			count -= blockLength;
			while (--blockLength >= 0)
			{
				sum1 += (uint)(buffer[offset++] & 0xFF);
				sum2 += sum1;
			}
			sum1 %= Base;
			sum2 %= Base;
		}
		// For the single byte 97 from a start of 1, sum1 = 98 and sum2 = 98, which packs to
		// 0x00620062.
		value = sum2 << Shift | sum1;
		checksum = value;
	}

	public static long ComputeChecksum(byte[] buffer, int offset, int count)
	{
		long checksum = 1L;
		UpdateChecksum(ref checksum, buffer, offset, count);
		return checksum;
	}
}
