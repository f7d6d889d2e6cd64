/*
 * Holds a character kind and a flags value that round-trip as one byte each. The reader
 * constructor reads them in that order and Write emits them in the same order, giving the two-byte
 * RecordLength. The mask properties test or change single bits of the flags, and FieldKind casts
 * the whole flags value to FieldType.
 */
using WelriTec;
using System;
using System.IO;

internal class FieldCharDescriptor : IBinaryWritable
{
	internal const int RecordLength = 2;

	private int characterKind;

	private int fieldFlags;

	internal FieldCharDescriptor(int characterKind, int flags)
	{
		this.characterKind = characterKind;
		fieldFlags = flags;
	}

	internal FieldCharDescriptor(BinaryReader reader)
	{
		characterKind = reader.ReadByte();
		fieldFlags = reader.ReadByte();
	}

	void IBinaryWritable.Write(BinaryWriter writer)
	{
		// Casting keeps only the low byte, so 300 is written as 44.
		writer.Write((byte)characterKind);
		writer.Write((byte)fieldFlags);
	}

	internal int Flags
	{
		get
		{
			return fieldFlags;
		}
		set
		{
			fieldFlags = value;
		}
	}

	internal FieldType FieldKind
	{
		get
		{
			return (FieldType)fieldFlags;
		}
	}

	internal bool IsMaskBit128
	{
		get
		{
			return 0 != (fieldFlags & 0x80);
		}
		set
		{
			// Recasting to byte clears any bits above the low eight.
			fieldFlags = (byte)BitUtil.SetBits(fieldFlags, 128, value);
		}
	}

	internal bool IsMaskBit64
	{
		get
		{
			return 0 != (fieldFlags & 0x40);
		}
		set
		{
			fieldFlags = (byte)BitUtil.SetBits(fieldFlags, 64, value);
		}
	}

	internal bool IsMaskBit32
	{
		get
		{
			return 0 != (fieldFlags & 0x20);
		}
		set
		{
			fieldFlags = (byte)BitUtil.SetBits(fieldFlags, 32, value);
		}
	}

	internal bool IsMaskBit16
	{
		get
		{
			return 0 != (fieldFlags & 0x10);
		}
		set
		{
			fieldFlags = (byte)BitUtil.SetBits(fieldFlags, 16, value);
		}
	}

	internal bool IsMaskBit8
	{
		get
		{
			return 0 != (fieldFlags & 8);
		}
		set
		{
			fieldFlags = (byte)BitUtil.SetBits(fieldFlags, 8, value);
		}
	}

	internal bool IsMaskBit4
	{
		get
		{
			return 0 != (fieldFlags & 4);
		}
		set
		{
			fieldFlags = (byte)BitUtil.SetBits(fieldFlags, 4, value);
		}
	}
}
