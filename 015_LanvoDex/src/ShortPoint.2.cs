/// <summary>
/// Two 16-bit coordinates, read from and written to binary in X-then-Y order.
/// </summary>
struct ShortPoint
{
	internal short X;

	internal short Y;

	internal ShortPoint(short x, short y)
	{
		X = x;
		Y = y;
	}

	internal ShortPoint(BinaryValueReader reader)
	{
		X = reader.ReadShort();
		Y = reader.ReadShort();
	}

	internal void WriteTo(BinaryOutput output)
	{
		output.WriteShort(X);
		output.WriteShort(Y);
	}
}
