/*
 * Accumulates bytes in an array that grows on demand. WriteByte, WriteBytes and Advance each
 * reserve room through EnsureCapacity and then move count forward. WriteBytesAt overwrites bytes
 * already reserved without growing the array or moving count, so space skipped by Advance can be
 * filled in later. CopyTo and Length expose only the first count bytes.
 */
using System;

internal class ByteWriter
{
	private byte[] buffer;

	private int count;

	internal ByteWriter(int capacity)
	{
		// Requested capacities below 16 are doubled.
		if (capacity < 16)
		{
			capacity *= 2;
		}
		buffer = new byte[capacity];
		count = 0;
	}

	internal void WriteByte(byte value)
	{
		EnsureCapacity(1);
		byte[] array = buffer;
		array[count++] = value;
	}

	internal void WriteBytes(byte[] source, int offset, int length)
	{
		EnsureCapacity(length);
		Array.Copy(source, offset, buffer, count, length);
		count += length;
	}

	internal void WriteBytesAt(int position, byte[] source, int offset, int length)
	{
		Array.Copy(source, offset, buffer, position, length);
	}

	internal void Advance(int length)
	{
		EnsureCapacity(length);
		count += length;
	}

	internal void CopyTo(byte[] destination, int offset)
	{
		Array.Copy(buffer, 0, destination, offset, count);
	}

	private void EnsureCapacity(int length)
	{
		// Doubles repeatedly until the pending write fits; e.g. a 16-byte array holding 10 bytes
		// that needs 20 more grows to 32.
		while (count + length > buffer.Length)
		{
			byte[] array = new byte[buffer.Length * 2];
			Array.Copy(buffer, 0, array, 0, count);
			buffer = array;
		}
	}

	internal int Length
	{
		get
		{
			return count;
		}
	}
}
