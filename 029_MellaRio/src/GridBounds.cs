/// <summary>
/// Stores a rectangle as four integer edges, each read and written through a getter and setter
/// method of the same name. Create is a factory that passes its arguments straight to the
/// constructor. ToColumnLabel turns a 1-based column number into spreadsheet-style letters.
/// </summary>
internal class GridBounds
{
	private int left;

	private int top;

	private int bottom;

	private int right;

	/// <summary>
	/// Arguments come in left, top, right, bottom order, the same order Create takes.
	/// </summary>
	public GridBounds(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.right = right;
		this.top = top;
		this.bottom = bottom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Right()
	{
		return right;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Right(int value)
	{
		right = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Top()
	{
		return top;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Top(int value)
	{
		top = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Bottom()
	{
		return bottom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Bottom(int value)
	{
		bottom = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Left()
	{
		return left;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Left(int value)
	{
		left = value;
	}

	public static GridBounds Create(int left, int top, int right, int bottom)
	{
		return new GridBounds(left, top, right, bottom);
	}

	public static string ToColumnLabel(int column)
	{
		char[] buffer = new char[10];
		int length = 0;
		// Bijective base 26: decrementing before each digit makes 1 map to A and 26 to Z. For
		// example, 28 becomes 27, giving B and then 1; that becomes 0, giving A. Zero or negative
		// input returns an empty string.
		while (column > 0 && length < 9)
		{
			column--;
			buffer[length] = (char)(column % 26 + 65);
			column /= 26;
			length++;
		}
		// Letters are produced least significant first, so they are copied out in reverse. Labels
		// stop at nine letters.
		char[] label = new char[length];
		for (int i = 0; i < length; i++)
		{
			label[length - i - 1] = buffer[i];
		}
		return new string(label);
	}
}
