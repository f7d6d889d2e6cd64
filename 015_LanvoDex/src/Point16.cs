/// <summary>
/// A pair of 16-bit coordinates read and written as two big-endian Int16 values, X first then Y, so
/// Write mirrors the reader constructor.
/// </summary>
internal struct Point16
{
	internal short X;

	internal short Y;

	internal Point16(short x, short y)
	{
		X = x;
		Y = y;
	}

	internal Point16(BigEndianReader3 reader)
	{
		X = reader.ReadBigEndianInt16();
		Y = reader.ReadBigEndianInt16();
	}

	internal void Write(BigEndianWriter2 writer)
	{
		writer.WriteBigEndianInt16(X);
		writer.WriteBigEndianInt16(Y);
	}
}
