/// <summary>
/// Reads a WMF record header, a 32-bit size in 16-bit words followed by a 16-bit type, and
/// remembers where the record ends, so callers can ask how many bytes remain and skip the rest.
/// </summary>
internal class WmfRecordCursor
{
	public const int HeaderSize = 6;

	private readonly MetafileReader2 reader;

	private long recordEnd;

	private int recordSize;

	private LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType recordType;

	public LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType RecordType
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
			return recordSize - 6;
		}
	}

	public int RemainingBytes
	{
		get
		{
			return (int)(recordEnd - reader.BaseStream.Position);
		}
	}

	public WmfRecordCursor(MetafileReader2 metafileReader)
	{
		reader = metafileReader;
	}

	public void ReadHeader()
	{
		long position = reader.BaseStream.Position;
		int sizeInWords = reader.ReadInt32();
		// The size counts words and includes the 6-byte header, so 5 words give RecordSize 10 and
		// DataSize 4.
		recordSize = sizeInWords * 2;
		recordType = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType)reader.ReadUInt16();
		recordEnd = position + recordSize;
	}

	public void SeekToRecordEnd()
	{
		reader.BaseStream.Position = recordEnd;
	}
}
