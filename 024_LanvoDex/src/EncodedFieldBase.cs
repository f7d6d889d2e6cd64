/*
 * Reads and writes a record as a single integer through BinaryHelper, and leaves each subclass to
 * map that integer onto its own field through EncodedValue.
 */
using System.IO;

internal abstract class EncodedFieldBase : RecordBase
{
	protected abstract int EncodedValue { get; set; }

	protected override void ReadFrom(BinaryReader reader)
	{
		EncodedValue = BinaryHelper.hxq(reader);
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		BinaryHelper.hxo(writer, EncodedValue);
	}
}
