/// <summary>
/// Holds an unsigned row and signed column, written in that order as 16-bit values.
/// </summary>
internal struct ValuePair
{
	internal ushort Row;

	internal short Column;

	internal ValuePair(ushort row, short column)
	{
		Row = row;
		Column = column;
	}

	internal void WriteTo(EndianWriter writer)
	{
		writer.WriteUShort(Row);
		writer.WriteShort(Column);
	}
}
