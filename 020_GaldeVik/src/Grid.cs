/// <summary>
/// Holds a byte array whose first dimension is Width and second is Height. The array-taking
/// constructor and the copy constructor both clone the array, so each Grid owns its own cells, and
/// Clone goes through the copy constructor.
/// </summary>
internal class Grid
{
	public byte[,] Cells;

	public int Width;

	public int Height;

	public Grid(int width, int height)
	{
		Width = width;
		Height = height;
		Cells = new byte[width, height];
	}

	public Grid(byte[,] cells, int width, int height)
	{
		Width = width;
		Height = height;
		Cells = (cells.Clone() as byte[,]);
	}

	public Grid(Grid source)
	{
		Width = source.Width;
		Height = source.Height;
		Cells = (source.Cells.Clone() as byte[,]);
	}

	public object Clone()
	{
		return new Grid(this);
	}
}
