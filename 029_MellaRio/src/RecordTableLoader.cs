using System;

internal partial class RecordTableLoader : RecordSerializerBase
{
	internal RecordTableLoader(EndianReader reader)
	{
		recordReader = new RecordStream(reader);
		SkipHeader();
		recordReader.ReadNext();
		recordTable = recordReader.ReadNext();
		TokenStreamParser extendedStream = new TokenStreamParser(recordTable.GetData());
		cursor = new RecordCodeTable(extendedStream.ReadRecords());
	}

	internal bool HasCurrent()
	{
		return cursor.RecordList() != null;
	}

	private void SkipHeader()
	{
		recordReader.ReadSegment();
		recordReader.ReadSegment();
		recordReader.ReadSegment();
		recordReader.ReadMarker();
	}

	internal override void Serialize(EndianWriter visitor)
	{
		throw new NotSupportedException("");
	}
}
