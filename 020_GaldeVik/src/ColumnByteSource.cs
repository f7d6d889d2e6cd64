/*
 * Reads one line of a PixelSource, passing the index as GetPixel's first argument and the fixed
 * line as its second; Count reports width.
 */
using System.Runtime.CompilerServices;

internal class ColumnByteSource : ByteSource
{
	private readonly PixelSource matrix;

	private int width;

	private int height;

	private int line;

	public ColumnByteSource(PixelSource matrix, int line, int width, int height)
	{
		this.matrix = matrix;
		this.width = width;
		this.height = height;
		this.line = line;
	}

	[SpecialName]
	public override byte ByteAt(int index)
	{
		return matrix.GetPixel(index, line);
	}

	[SpecialName]
	public override int Count()
	{
		return width;
	}
}
