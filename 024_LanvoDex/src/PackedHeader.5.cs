/*
 * Serializes four header fields as two values through BinaryHelpers. The first value is a long
 * that packs the flags, level and ordinal together, and the second is the stamp.
 */
using System;
using System.IO;

internal class PackedHeader : SerializableBase
{
	#region Fields & Properties

	short level;

    [System.Runtime.CompilerServices.SpecialName]
    internal short Level()
	{
        return (level);
	}

    [System.Runtime.CompilerServices.SpecialName]
    internal void Level(short value)
	{
		level = value;
	}
	
	long stamp;

    [System.Runtime.CompilerServices.SpecialName]
    internal long Stamp()
	{
		return stamp;
	}

    [System.Runtime.CompilerServices.SpecialName]
    internal void Stamp(long value)
	{
		stamp = value;
	}
	
	int ordinal;

    [System.Runtime.CompilerServices.SpecialName]
    internal int Ordinal()
	{
		return (ordinal);
	}

    [System.Runtime.CompilerServices.SpecialName]
    internal void Ordinal(int value)
	{
		ordinal = value;
	}
	
	short flags;

    [System.Runtime.CompilerServices.SpecialName]
    internal short Flags()
	{
		return (flags);
	}

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flags(short value)
	{
		flags = value;
	}
	#endregion


	protected override void ReadPacked(System.IO.BinaryReader reader)
	{
		long l = BinaryHelpers.hnu(reader);

		// Bits 0 to 3 hold the flags, bits 4 to 15 the level, and bits 16 and up the ordinal.
		Flags((short)(l & 0xf));
		Level((short)((l >> 4) & 0xfff));
		Ordinal((int)(l >> 16));
	
		Stamp(BinaryHelpers.hnu(reader));
	}

	protected override void WritePacked(BinaryWriter writer)
	{
		// Packs the same layout in reverse: flags 3, level 5 and ordinal 2 give 2<<16 | 5<<4 | 3 =
		// 131155.
		long l = (Ordinal() << 16 | Level() << 4  | Flags());
		BinaryHelpers.hnt(writer, l);
		BinaryHelpers.hnt(writer, Stamp());
	}
}
