/*
 * Keeps a resizable array of 32-bit integers and converts it to and from raw bytes, four bytes per
 * element, by block copies in the platform's byte order.
 */
using System;

internal class BlowFish
{
	private const int N = 4;

	internal void SetLength(int length)
	{
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException("keyLenInBytes");
		}
		// The array is reallocated only when the length changes, and a new array starts zeroed.
		if (length != this.values.Length)
		{
			this.values = new int[length];
		}
	}

	internal virtual void FromBytes(byte[] keyUnsign)
	{
		if (keyUnsign == null)
		{
			throw new ArgumentNullException("keyUnsign");
		}
		// The element count is the byte count divided by four, so 8 bytes give two integers.
		this.SetLength(keyUnsign.Length / 4);
		Buffer.BlockCopy(keyUnsign, 0, this.values, 0, keyUnsign.Length);
	}

	internal virtual int CopyToBytes(byte[] keyUnsign, int keyOffset)
	{
		if (keyUnsign == null)
		{
			throw new ArgumentNullException("keyOffset");
		}
		int num = this.values.Length * 4;
		// The whole image must fit from the offset onward, so three elements need offset plus 12
		// to be within the buffer.
		if (keyOffset < 0 || keyOffset > keyUnsign.Length || keyOffset + num > keyUnsign.Length)
		{
			throw new ArgumentOutOfRangeException("keyOffset");
		}
		if (num == 0)
		{
			return 0;
		}
		Buffer.BlockCopy(this.values, 0, keyUnsign, keyOffset, num);
		return num;
	}

	protected int[] values = new int[0];
}
