/// <summary>
/// Load reads a length, an offset and a reserved word at the cursor's position. A nonzero offset
/// loads a NameTable2 relative to that position; otherwise NameTable returns null.
/// </summary>
internal class FontTable5
{
	private int length;

	private ushort tableOffset;

	private ushort reserved;

	private NameTable2 nameTable;

	private NameTable2 secondaryTable;

	public int Length()
	{
		return length;
	}

	public void Load(TableCursor entry, FontDataReader reader)
	{
		reader.Seek((long)entry.Current);
		length = reader.ReadInt32();
		tableOffset = reader.ReadUInt16();
		reserved = reader.ReadUInt16();
		if (tableOffset > 0)
		{
			nameTable = new NameTable2();
			nameTable.Read(entry.Current, tableOffset, reader);
		}
	}

	public NameTable2 NameTable()
	{
		return nameTable;
	}
}
