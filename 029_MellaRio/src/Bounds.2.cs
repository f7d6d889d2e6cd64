/// <summary>
/// Holds a rectangle's four integer edges and converts a 1-based column number to letters, base 26
/// with no zero digit. For 28: 27%26=1 gives 'B' and leaves 1, then 0 gives 'A', and reversing
/// yields "AB". Output is capped at nine letters, and zero or negative input returns "".
/// </summary>
internal class Bounds
{
	private int left;

	private int top;

	private int bottom;

	private int right;

	public Bounds(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.right = right;
		this.top = top;
		this.bottom = bottom;
	}

	public int Right
	{
		get { return right; }
		set { right = value; }
	}

	public int Top
	{
		get { return top; }
		set { top = value; }
	}

	public int Bottom
	{
		get { return bottom; }
		set { bottom = value; }
	}

	public int Left
	{
		get { return left; }
		set { left = value; }
	}

	public static Bounds Create(int left, int top, int right, int bottom)
	{
		return new Bounds(left, top, right, bottom);
	}

	public static string ToColumnName(int column)
	{
		char[] array = new char[10];
		int num = 0;
		while (column > 0 && num < 9)
		{
			column--;
			array[num] = (char)(column % 26 + 65);
			column /= 26;
			num++;
		}
		char[] array2 = new char[num];
		for (int i = 0; i < num; i++)
		{
			array2[num - i - 1] = array[i];
		}
		return new string(array2);
	}
}
