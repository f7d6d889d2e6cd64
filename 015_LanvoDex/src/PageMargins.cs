/*
 * Holds four integer margins and shrinks rectangles by them. It also provides value equality and
 * hashing over all four margins. The defaults are 91440 for left and right and 45720 for top and
 * bottom.
 */
using System.Drawing;

internal class PageMargins
{
	private int bottom = 45720;

	private int left = 91440;

	private int right = 91440;

	private int top = 45720;

	public PageMargins()
	{
	}

	/// <summary>
	/// Note the parameter order: left, top, right, bottom.
	/// </summary>
	public PageMargins(int left, int top, int right, int bottom)
	{
		this.bottom = bottom;
		this.left = left;
		this.right = right;
		this.top = top;
	}

	public int Top
	{
		get
		{
			return top;
		}
		set
		{
			top = value;
		}
	}

	public int Bottom
	{
		get
		{
			return bottom;
		}
		set
		{
			bottom = value;
		}
	}

	public int Left
	{
		get
		{
			return left;
		}
		set
		{
			left = value;
		}
	}

	public int Right
	{
		get
		{
			return right;
		}
		set
		{
			right = value;
		}
	}

	public RectangleF InsetRectangle(RectangleF rectangle)
	{
		// Example: margins 10, 5, 10, 5 turn the rectangle (0, 0)–(100, 50) into (10, 5)–(90, 45).
		// If the margins exceed the size, the result has negative width or height.
		return RectangleF.FromLTRB(rectangle.Left + (float)Left, rectangle.Top + (float)Top, rectangle.Right - (float)Right, rectangle.Bottom - (float)Bottom);
	}

	public bool Equals(PageMargins other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		if (other.bottom != bottom)
		{
			return false;
		}
		if (other.left != left)
		{
			return false;
		}
		if (other.right != right)
		{
			return false;
		}
		return other.top == top;
	}

	public override bool Equals(object obj)
	{
		if (object.ReferenceEquals(null, obj))
		{
			return false;
		}
		if (object.ReferenceEquals(this, obj))
		{
			return true;
		}
		// An exact type match is required, so an instance of a subclass never equals a
		// PageMargins.
		if (obj.GetType() != typeof(PageMargins))
		{
			return false;
		}
		return Equals((PageMargins)obj);
	}

	/// <summary>
	/// The hash is built from mutable fields, so changing a margin after using the object as a hash
	/// key loses it. Example: bottom 1 with the rest 0 gives 397, then 157609, then 62570773.
	/// </summary>
	public override int GetHashCode()
	{
		int result = bottom;
		result = result * 397 ^ left;
		result = result * 397 ^ right;
		return result * 397 ^ top;
	}
}
