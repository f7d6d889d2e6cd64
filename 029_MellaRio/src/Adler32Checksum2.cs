using System;

/// <summary>Provides an implementation of the Adler32 checksum algorithm.</summary>
internal class Adler32Checksum2
{
	private const int Shift = 16;

	private const int Base = 65521;

	private const int MaxChunk = 3800;

	/// Update a Adler32 checksum, taking the current checksum, array of bytes, starting index, and count.
	/// 
	/// <param name="adler">
	/// The current Adler32 checksum, to which the additional bytes will be computed.</param>
	///   
	/// <param name="buf">The array of an bytes to be added to the checksum.</param>
	/// <param name="index">The index into the array where the bytes start.</param>
	/// <param name="len">the length within the buffer to add to the checksum.</param>
	public static void Update(ref long adler, byte[] buf, int index, int len)
	{
		uint checksum = (uint)adler;
		uint low = checksum & 65535u;
		uint high = checksum >> Shift;
		while (len > 0)
		{
			int chunk = Math.Min(len, MaxChunk);
			len -= chunk;
			while (--chunk >= 0)
			{
				low += buf[index++];
				high += low;
			}
			low %= Base;
			high %= Base;
		}
		checksum = high << Shift | low;
		adler = checksum;
	}

	/// <summary>
	/// Calculates the Adler32 checksum.
	/// </summary>
	/// <param name="buffer"> The data for which to compute the checksum.</param>
	/// <returns>The Adler checksum.</returns>
	public static long Compute(byte[] buffer, int start, int length)
	{
		long checksum = 1L;
		Update(ref checksum, buffer, start, length);
		return checksum;
	}
}
