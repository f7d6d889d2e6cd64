/*
 * A Record built with base value 8 that creates a RecordObject from each reader.
 */
using System.IO;

internal class ReaderRecord : Record
{
	internal ReaderRecord() : base(8)
	{
	}

	protected override object CreateRecord(BinaryReader reader)
	{
		return new RecordObject(reader);
	}

	internal void CopyFrom(CustomRecord source)
	{
		ᜀ(source, this);
	}
}
