/*
 * Four-byte record holding an unsigned 16-bit key followed by a signed 16-bit delta, read and
 * written in that order.
 */
using System;
using System.IO;

internal class OffsetPair : IBinarySerializable
{
	internal const int Size = 0x04;

	// Fields
	internal int Key = 0;
	internal int Delta = 0;

	// Constructors
	internal OffsetPair()
	{
	}

	internal OffsetPair(BinaryReader reader)
	{
		Key = reader.ReadUInt16();
		Delta = reader.ReadInt16();
	}

	// Interface methods
	void IBinarySerializable.WriteTo(BinaryWriter writer)
	{
		// The casts keep only the low 16 bits, so out-of-range ints are truncated when written.
		writer.Write((UInt16)Key);
		writer.Write((Int16)Delta);
	}
}
