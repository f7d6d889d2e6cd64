/// <summary>
/// Reads a lookup's format byte and raw payload from the shared font stream. It seeks to an offset
/// taken from the source font, stores the format flag and sizes a buffer by format: 0 uses the
/// metrics result, and 3 uses three bytes per range plus two (4 ranges give 14 bytes). Any other
/// format gives an empty array.
/// </summary>
internal class ByteArrayWriter
{
	private OffsetStreamReader reader;

	private TrueTypeFont font;

	public ByteArrayWriter(TrueTypeFont font, OffsetStreamReader reader)
	{
		this.reader = reader;
		this.font = font;
	}

	public void ReadPayload(TableLookup lookup)
	{
		reader.Seek(font.SourceFont().amyu().aaro);
		lookup.Flag(reader.ReadByte());
		int size = 0;
		byte format = lookup.Flag();
		if (format == 0)
		{
			size = (int)font.FontMetricsInfo().Result();
		}
		else if (format == 3)
		{
			int rangeCount = reader.ReadUInt16Buffered();
			size = rangeCount * 3 + 2;
		}
		lookup.Data(new byte[size]);
		for (int i = 0; i < lookup.Data().Length; i++)
		{
			lookup.Data()[i] = reader.ReadByte();
		}
	}
}
