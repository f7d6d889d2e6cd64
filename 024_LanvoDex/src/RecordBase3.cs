/// <summary>
/// Holds five short fields for a record header, and IsEmpty reports a zero Id. Read peeks at the
/// first value, rewinds two positions, and then dispatches on its sign to BlockHeader.alkr or
/// PositiveRecordReader.ajil. Write emits Id, Count, Size, Index and Extra, in that order.
/// </summary>
internal abstract class RecordBase3
{
	public short Id;

	public short Index;

	public short Count;

	public short Extra;

	public short Size;

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEmpty()
	{
		return Id == 0;
	}

	public static RecordBase3 Read(BinaryInput reader)
	{
		short id = reader.abrq();
		reader.abrm().Position -= 2L;
		if (id < 0)
		{
			return BlockHeader.alkr(reader);
		}
		return PositiveRecordReader.ajil(reader);
	}

	public virtual void Write(ByteWriter writer)
	{
		writer.abrj(Id);
		writer.abrj(Count);
		writer.abrj(Size);
		writer.abrj(Index);
		writer.abrj(Extra);
	}
}
