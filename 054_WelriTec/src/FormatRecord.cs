/*
 * A fixed 12-byte record holding a uint of flags and two ints; Read and Write use the same field
 * order, so written bytes read back unchanged.
 */
using System;

[CLSCompliant(false)]
internal class FormatRecord : FlagsBase
{
	private const int RecordSize = 12;

	internal uint flags;

	internal int offset;

	internal int length;

	internal override int Size
	{
		get
		{
			return 12;
		}
	}

	public FormatRecord()
	{
	}

	internal override void Read(byte[] data, int position)
	{
		flags = FlagsBase.ᜀ(data, ref position);
		offset = FlagsBase.ᜃ(data, ref position);
		length = FlagsBase.ᜃ(data, ref position);
	}

	internal override int Write(byte[] data, int position)
	{
		FlagsBase.ᜀ(data, ref position, flags);
		FlagsBase.ᜀ(data, ref position, offset);
		FlagsBase.ᜀ(data, ref position, length);
		// Returns the same 12 as Size so callers can advance their position.
		return 12;
	}
}
