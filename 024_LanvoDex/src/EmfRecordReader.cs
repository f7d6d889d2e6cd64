/*
 * Reads EMF record headers (a type, then a size) from an EmfPlusStreamReader and can jump to the
 * following record. ReadHeader must run before SkipRecord.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System;

internal class EmfRecordReader : IDisposable
{
	private readonly EmfPlusStreamReader reader;

	private long nextRecordPosition;

	private long recordSize;

	private GdiEmfRecordType recordType;

	public GdiEmfRecordType RecordType
	{
		get
		{
			return recordType;
		}
	}

	public long RecordSize
	{
		get
		{
			return recordSize;
		}
	}

	public EmfRecordReader(EmfPlusStreamReader block)
	{
		reader = block;
	}

	public void ReadHeader()
	{
		long position = reader.BaseStream.Position;
		recordType = (GdiEmfRecordType)reader.ReadInt32();
		recordSize = reader.ReadUInt32();
		// The size counts from the record's start, so a record at 100 with size 24 puts the next
		// one at 124.
		nextRecordPosition = position + recordSize;
	}

	public void SkipRecord()
	{
		reader.BaseStream.Position = nextRecordPosition;
	}

	public void Dispose()
	{
		reader.CloseStream();
	}
}
