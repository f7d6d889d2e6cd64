/*
 * Reads bytes in sequence from an attached array: Attach sets the array and starting offset, and
 * Read copies out the next count bytes and advances the position.
 */
using System;

internal partial class SegmentReader
{
	public SegmentReader()
	{
		position = 0;
		buffer = null;
	}

	public void Attach(byte[] data, ushort offset, uint end) {
		buffer = data;
		position = offset;
		length = end - offset;
	}

	/// <summary>
	/// Read advances position but leaves length unchanged.
	/// </summary>
	public uint GetEnd() {
		return length + position;
	}

	public uint Read(byte[] destination, int destinationIndex, uint count) {
		Array.Copy(buffer, (int)position, destination, destinationIndex, (int)count);
		position += count;
		return count;
	}

	public uint ReadAhead(byte[] destination, ushort offset, ushort count) {
		return 0;
	}

	private uint length;

	private uint position;

	private byte[] buffer;
}
