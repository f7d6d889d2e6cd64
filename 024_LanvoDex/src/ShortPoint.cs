/// <summary>
/// Two 16-bit coordinates, read in X then Y order through abrq and written back in the same order
/// through abrj after widening to int.
/// </summary>
internal struct ShortPoint
{
	internal short X;
	internal short Y;

	internal ShortPoint(short x, short y)
	{
		this.X = x;
		this.Y = y;
	}

	internal ShortPoint(BinaryInput input)
	{
		this.X = input.abrq();
		this.Y = input.abrq();
	}

	internal void WriteTo(ByteWriter writer)
	{
		writer.abrj((int)this.X);
		writer.abrj((int)this.Y);
	}
}
