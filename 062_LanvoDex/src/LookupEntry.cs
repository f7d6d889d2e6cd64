/// <summary>
/// Holds a tag and an offset. Read seeks to base plus that offset and reads three words; when the
/// first is nonzero, it reads a LookupTable relative to this entry's own position.
/// </summary>
internal class LookupEntry
{
	private ushort offset;

	private string tag;

	private ushort tableOffset;

	private ushort flags;

	private ushort count;

	private LookupTable subtable;

	public LookupEntry(string tag, ushort offset)
	{
		this.offset = offset;
		this.tag = tag;
	}

	public void Read(int baseOffset, BigEndianReader2 reader)
	{
		reader.Seek((baseOffset + offset));
		tableOffset = reader.ReadUInt16();
		flags = reader.ReadUInt16();
		count = reader.ReadUInt16();
		if (tableOffset > 0)
		{
			subtable = new LookupTable(tableOffset);
			subtable.Read(baseOffset + offset, reader);
		}
	}

	public LookupTable Subtable()
	{
		return subtable;
	}
}
