/// <summary>
/// Fixed 6-byte record holding a row, a column and a format index, written after the code and
/// length as three 2-byte values in that order.
/// </summary>
internal class WindowInfoRecord3 : PacketBase
{
	private ushort row;
	private ushort column;
	private ushort formatIndex;

	internal WindowInfoRecord3(ushort row, ushort column, ushort formatIndex) : base()
	{
		SetCode((short)513);
		SetLength(6);
		this.row = row;
		this.column = column;
		this.formatIndex = formatIndex;
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		writer.Write(GetCode());
		writer.Write(GetLength());
		writer.Write(row);
		writer.Write(column);
		writer.Write(formatIndex);
	}
}
