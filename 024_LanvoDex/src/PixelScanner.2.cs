/// <summary>
/// Reads block values along a row from a position set by Seek, advancing x on each call and
/// returning 0 outside the block; negative x advances too.
/// </summary>
internal class PixelScanner
{
	int x;
	int y;
	int width;
	int height;
	int readCount;
	CodeBlock block;

	internal PixelScanner(CodeBlock block)
	{
		this.block = block;
		this.height = block.ajlf();
		this.width = block.ajle();
	}

	internal void Seek(int x, int y)
	{
		this.x = x;
		this.y = y;
		this.readCount = 0;
	}

	internal int ReadNext()
	{
		int value;

		if (y < 0 || y >= height)
		{
			return 0;
		}
		if (x >= width)
		{
			return 0;
		}
		if (x < 0)
		{
			x++;
			return 0;
		}

		value = block.ajlg(x, y);
		x++;
		return value;
	}
}
