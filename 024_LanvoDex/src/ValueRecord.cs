/// <summary>
/// Holds an offset given at construction. ReadRecord reads format with hpe and value with hpd at
/// baseOffset + offset, and Value returns that value, which is 0 before reading.
/// </summary>
internal class ValueRecord
{
	private ushort offset;

	private ushort format;

	private short value;

	public ValueRecord(ushort offset)
	{
		this.offset = offset;
	}

	public void ReadRecord(int baseOffset, DataReader3 reader)
	{
		reader.how((long)(baseOffset + (int)this.offset));
		this.format = reader.hpe();
		this.value = reader.hpd();
	}

	public short Value()
	{
		return this.value;
	}
}
