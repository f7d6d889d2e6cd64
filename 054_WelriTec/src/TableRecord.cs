internal class TableRecord
{
#if WELRITEC_TABLERECORD_READ_UNUSED // named by nothing built; BigEndianReader is LanvoDex-internal and WelriTec holds no copy
	public static TableRecord Read(BigEndianReader reader)
	{
		return new TableRecord
		{
			Tag = new string(reader.gnk(4)),
			Checksum = reader.gnj(),
			Offset = reader.gnk(),
			Length = reader.gnk()
		};
	}
#endif

	public static int Checksum2(byte[] data)
	{
		return TableRecord.Checksum2(data, 0, data.Length);
	}

	public static int Checksum2(byte[] data, int offset, int length)
	{
		int sum = 0;
		int position = offset;
		int wordCount = length / 4;
		int word = 0;
		while (word < wordCount)
		{
			uint byte0 = data[position++];
			uint byte1 = data[position++];
			uint byte2 = data[position++];
			uint byte3 = data[position++];
			sum += (int)(byte3 | byte2 << 8 | byte1 << 16 | byte0 << 24);
			word++;
		}
		uint tail0 = (position < length) ? data[position++] : 0u;
		uint tail1 = (position < length) ? data[position++] : 0u;
		uint tail2 = (position < length) ? data[position] : 0u;
		sum += (int)(tail2 << 8 | tail1 << 16 | tail0 << 24);
		return sum;
	}

	public TableRecord()
	{
	}

	public const int RecordSize = 16;

	public int Checksum;

	public uint Length;

	public uint Offset;

	public string Tag;
}
