using System.Runtime.CompilerServices;

internal class ColumnByteSource : ByteSource
{
	private readonly ByteMatrix matrix;

	private int width;

	private int height;

	private int line;

	public ColumnByteSource(ByteMatrix matrix, int line, int width, int height)
	{
		this.matrix = matrix;
		this.width = width;
		this.height = height;
		this.line = line;
	}

	[SpecialName]
	public override byte ByteAt(int index)
	{
		return matrix.GetValue(index, line);
	}

	[SpecialName]
	public override int Count()
	{
		return width;
	}
}
