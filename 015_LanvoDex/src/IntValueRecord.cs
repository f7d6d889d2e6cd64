/*
 * Reads and writes a 10-byte record of five 16-bit words. Only the second word carries data; the
 * other four are fixed markers, 0, 0x40, 0 and 10, which reading checks.
 */
using System;
using System.IO;
using LanvoDex.Actions;

class IntValueRecord
	:SerializableBase
{
	#region Statics

	#endregion

	#region Fields

	int value;

	#endregion

	#region Properties

	internal int Value()
	{
		return this.value;
	}

	internal void Value(int value)
	{
		this.value = value;
	}

	#endregion

	#region Constructors
	#endregion

	#region Methods

	protected override void Deserialize(BinaryReader reader)
	{
		// Each marker is compared with what Serialize writes, and the first mismatch throws; by
		// the later checks, value may already have been overwritten.
		if (BinaryHelper.ReadUInt16Value(reader) != 0)
		{
			throw new Exception(PdfNamedAction.b("\x01cb6d\x01da90\x03d20c1\x7fc14f3\u05a13c0\x3d2c\u06bc36b9", 0xf));
		}
		this.value = BinaryHelper.ReadUInt16Value(reader);
		if (BinaryHelper.ReadUInt16Value(reader) != 0x40)
		{
			throw new Exception(PdfNamedAction.b("\x01cb6d\x01da90\x03d20c1\x7fc14f3\u05a13c0\x3d2c\u06bc36b9", 0xf));
		}
		if (BinaryHelper.ReadUInt16Value(reader) != 0)
		{
			throw new Exception(PdfNamedAction.b("\x01cb6d\x01da90\x03d20c1\x7fc14f3\u05a13c0\x3d2c\u06bc36b9", 0xf));
		}
		if (BinaryHelper.ReadUInt16Value(reader) != 10)
		{
			throw new Exception(PdfNamedAction.b("\x01cb6d\x01da90\x03d20c1\x7fc14f3\u05a13c0\x3d2c\u06bc36b9", 0xf));
		}
	}

	protected override void Serialize(BinaryWriter writer)
	{
		BinaryHelper.WriteInt16FromInt(writer, 0);
		// The value takes a single 16-bit slot, so only values that fit one 16-bit word can come
		// back unchanged.
		BinaryHelper.WriteInt16FromInt(writer, this.value);
		BinaryHelper.WriteInt16FromInt(writer, 0x40);
		BinaryHelper.WriteInt16FromInt(writer, 0);
		BinaryHelper.WriteInt16FromInt(writer, 10);
	}

	#endregion
}
