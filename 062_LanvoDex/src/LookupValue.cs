/// <summary>
/// Reads a format word, then a signed 16-bit value, at base plus its offset; only the value is
/// exposed.
/// </summary>
internal class LookupValue
{
	private ushort offset;

	private ushort format;

	private short value;

	public LookupValue(ushort offset)
	{
		this.offset = offset;
	}

	public void Read(int baseOffset, BigEndianReader2 reader)
	{
		reader.Seek((baseOffset + offset));
		format = reader.ReadUInt16();
		value = reader.ReadInt16();
	}

	public short Value()
	{
		return value;
	}
}
