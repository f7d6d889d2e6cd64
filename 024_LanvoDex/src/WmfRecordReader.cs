/*
 * Reads WMF record headers and remembers where each record ends, so callers can read part of a
 * record and then jump to the next one.
 */
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;


internal class WmfRecordReader
{
	public WmfRecordReader(MetafileReader reader)
	{
		this.reader = reader;
	}

	public GdiWmfRecordType RecordType
	{
		get
		{
			return recordType;
		}
	}

	public int RecordSize
	{
		get
		{
			return recordSize;
		}
	}

	public int DataSize
	{
		get
		{
			return recordSize - HeaderSize;
		}
	}

	public int Remaining
	{
		get
		{
			return (int)(endPosition - reader.BaseStream.Position);
		}
	}

	public void ReadHeader()
	{
		long position = reader.BaseStream.Position;
		int num = reader.ReadInt32();
		// The size is counted in 16-bit words. Below 3 words the record cannot hold its own
		// header, and above int.MaxValue/2 doubling the value would overflow.
		if (num < HeaderSize / 2 || num > int.MaxValue / 2)
		{
			throw new InvalidDataException();
		}
		// For example, 5 words give 10 bytes and a DataSize of 4.
		recordSize = num * 2;
		recordType = (GdiWmfRecordType)reader.ReadUInt16();
		// The end position is measured from where the size field started, not from after the
		// header.
		endPosition = position + recordSize;
	}

	public void SkipRecord()
	{
		reader.BaseStream.Position = endPosition;
	}

	public const int HeaderSize = 6;

	private readonly MetafileReader reader;

	private long endPosition;

	private int recordSize;

	private GdiWmfRecordType recordType;
}
