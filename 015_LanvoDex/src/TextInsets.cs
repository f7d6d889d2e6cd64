/*
 * Holds four integer insets that shrink a rectangle, with value equality over all four fields.
 */
using System.Drawing;

internal class TextInsets
{
	/// <summary>
	/// Defaults are 45720 for top and bottom and 91440 for left and right, applied unscaled.
	/// </summary>
	private int bottom = 45720;

	private int left = 91440;

	private int right = 91440;

	private int top = 45720;

	public TextInsets()
	{
	}

	public TextInsets(int left, int top, int right, int bottom)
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

	public RectangleF Apply(RectangleF rect)
	{
		// Each edge moves inward. With the default insets, a rectangle from 0 to 200000 wide gets
		// Left 91440 and Right 108560. Insets wider than the rectangle give a negative width.
		return RectangleF.FromLTRB(rect.Left + (float)Left, rect.Top + (float)Top, rect.Right - (float)Right, rect.Bottom - (float)Bottom);
	}

	public bool Equals(TextInsets other)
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
		// The exact type check means an instance of a subclass never equals a TextInsets.
		if (obj.GetType() != typeof(TextInsets))
		{
			return false;
		}
		return Equals((TextInsets)obj);
	}

	public override int GetHashCode()
	{
		// Mixes the same four fields that Equals compares, using multiply-by-397 and XOR.
		int num = bottom;
		num = num * 397 ^ left;
		num = num * 397 ^ right;
		return num * 397 ^ top;
	}
}
