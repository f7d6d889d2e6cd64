/*
 * Builds a record code table from an endian reader. It skips four 16-bit header fields, takes the
 * payload of the second cursor it creates, and parses that payload into records. Serializing is
 * not supported.
 */
using System;

internal partial class RecordTableLoader : RecordSerializerBase
{
	internal RecordTableLoader(EndianReader reader)
	{
		recordReader = new RecordStream(reader);
		SkipHeader();
		// This first cursor is discarded, so the table is read from the second cursor.
		recordReader.CreateCursor();
		recordTable = recordReader.CreateCursor();
		TokenStreamParser extendedStream = new TokenStreamParser(recordTable.Payload());
		cursor = new RecordCodeTable(extendedStream.ReadRecords());
	}

	internal bool HasCurrent()
	{
		return cursor.RecordList != null;
	}

	private void SkipHeader()
	{
		recordReader.ReadInt16();
		recordReader.ReadInt16();
		recordReader.ReadInt16();
		recordReader.ReadInt16Copy();
	}

	internal override void Serialize(EndianWriter visitor)
	{
		throw new NotSupportedException("");
	}
}
