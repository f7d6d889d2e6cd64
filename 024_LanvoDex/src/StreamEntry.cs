/*
 * Serializes an entry with a 32-bit unsigned length and MaskedValue records, each read from a
 * fixed four-byte slot.
 */
using System.IO;
using System.Collections;

internal class StreamEntry : SerializableBase
{
	internal StreamEntry(long A_0) : base(A_0)
	{
		SetRecordSize(4);
	}

	internal System.Collections.ArrayList PrimaryItems()
	{
		return this.primaryItems;
	}

	internal System.Collections.ArrayList SecondaryItems()
	{
		return this.secondaryItems;
	}

	protected override object ReadRaw(BinaryReader A_0)
	{
		return ByteConverter.ReadUInt32(A_0);
	}

	protected override object ReadRecord(BinaryReader A_0)
	{
		long start = A_0.BaseStream.Position;
		MaskedValue value = new MaskedValue();
		value.Deserialize(A_0);
		// Seeks to the end of the slot whatever Deserialize consumed, so a record starting at 100
		// with size 4 leaves the stream at 104.
		A_0.BaseStream.Position = start + RecordSize();
		return value;
	}

	protected override void WriteLength(BinaryWriter A_0, object A_1)
	{
		ByteConverter.WriteUInt32(A_0, (long)A_1);
	}

	protected override void WriteRecord(BinaryWriter A_0, object A_1)
	{
		MaskedValue value = (MaskedValue)A_1;
		value.Serialize(A_0);
	}
}
