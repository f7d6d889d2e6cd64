/*
 * Holds long entries for ListRecord2. Each entry is read as an unsigned 32-bit value widened to
 * long and written back as 32 bits, and placeholders read as null.
 */
using System.IO;

internal class Int64Value : ListRecord2
{
	public Int64Value(long value)
		: base(value)
	{
		SetVersion(0L);
	}

	protected override object ReadEntry(BinaryReader reader)
	{
		return BinaryHelper.ReadUInt32AsLong(reader);
	}

	protected override object ReadPlaceholder(BinaryReader reader)
	{
		return null;
	}

	protected override void WriteEntry(BinaryWriter writer, object value)
	{
		BinaryHelper.WriteInt32FromLong(writer, (long)value);
	}

	protected override void WriteRecord(BinaryWriter writer, object value)
	{
		// The value must be a MaskedValueRecord, or the cast throws InvalidCastException.
		MaskedValueRecord record = (MaskedValueRecord)value;
		record.Write(writer);
	}
}
