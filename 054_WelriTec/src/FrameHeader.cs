/*
 * Holds a three-field frame header and converts it to and from a fixed 4-byte layout: identifier,
 * then flags, then mode.
 */
using System;

internal class FrameHeader
{
	internal FrameHeader()
	{
	}

	internal short Identifier
	{
		get
		{
			return this.identifier;
		}
		set
		{
			this.identifier = value;
		}
	}

	internal byte Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	internal byte Mode
	{
		get
		{
			return this.mode;
		}
		set
		{
			this.mode = value;
		}
	}

	/// <summary>
	/// Reads the identifier from bytes 0–1 in the machine's byte order; throws if data has fewer
	/// than 4 bytes.
	/// </summary>
	internal void ReadFrom(byte[] data)
	{
		this.identifier = BitConverter.ToInt16(data, 0);
		this.flags = data[2];
		this.mode = data[3];
	}

	/// <summary>
	/// Writes the same layout ReadFrom reads.
	/// </summary>
	internal byte[] ToBytes()
	{
		byte[] array = new byte[4];
		BitConverter.GetBytes(this.identifier).CopyTo(array, 0);
		array[2] = this.flags;
		array[3] = this.mode;
		return array;
	}

	internal const int SerializedLength = 4;

	internal const int DefaultMode = 240;

	private short identifier;

	private byte flags;

	/// <summary>
	/// Starts at 240, equal to DefaultMode, so a new header serializes with mode byte 240.
	/// </summary>
	private byte mode = 240;
}
