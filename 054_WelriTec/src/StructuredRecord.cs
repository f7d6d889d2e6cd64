/*
 * Each entry is read by wrapping the reader in a new FieldReader.
 */
using System.IO;

internal class StructuredRecord : RecordBase2
{
	internal StructuredRecord()
		: base(4)
	{
	}

	protected override object __n5feceb66ffc86f38d952786c(BinaryReader reader)
	{
		return new FieldReader(reader);
	}
}
