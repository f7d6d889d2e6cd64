/// <summary>
/// Immutable set of four integer margins, fixed at construction and read back through accessors;
/// the constructor takes them in left, top, right, bottom order and applies no validation.
/// </summary>
internal class Margins2
{
	private readonly int left;

	private readonly int top;

	private readonly int right;

	private readonly int bottom;

	public Margins2(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	public int Left()
	{
		return left;
	}

	public int Top()
	{
		return top;
	}

	public int Right()
	{
		return right;
	}

	public int Bottom()
	{
		return bottom;
	}
}
