/*
 * Holds four Coordinate2 margins with value equality and a matching hash, and shrinks a rectangle
 * by them. Apply scales each margin's wcp() value by the rectangle's width or height and moves the
 * matching edge inward by that amount.
 */
using System.Drawing;

internal class Margins2
{
	private Coordinate2 bottom = new Coordinate2();
	private Coordinate2 left = new Coordinate2();
	private Coordinate2 right = new Coordinate2();
	private Coordinate2 top = new Coordinate2();

	public Margins2()
	{
	}

	public Margins2(double left, double top, double right, double bottom)
	{
		this.bottom = Coordinate2.wcp(bottom);
		this.left = Coordinate2.wcp(left);
		this.right = Coordinate2.wcp(right);
		this.top = Coordinate2.wcp(top);
	}

	public Margins2(Coordinate2 left, Coordinate2 top, Coordinate2 right, Coordinate2 bottom)
	{
		this.bottom = bottom;
		this.left = left;
		this.right = right;
		this.top = top;
	}

	public Coordinate2 Bottom
	{
		get { return bottom; }
		set { bottom = value; }
	}

	public Coordinate2 Top
	{
		get { return top; }
		set { top = value; }
	}

	public Coordinate2 Left
	{
		get { return left; }
		set { left = value; }
	}

	public Coordinate2 Right
	{
		get { return right; }
		set { right = value; }
	}

	public bool Equals(Margins2 other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		// object.Equals compares the fields through their own Equals, so a null field matches only
		// a null field.
		return object.Equals(other.bottom, bottom)
			&& object.Equals(other.left, left)
			&& object.Equals(other.right, right)
			&& object.Equals(other.top, top);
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
		// The type must match exactly, so a derived instance never equals a Margins2.
		if (obj.GetType() != typeof(Margins2))
		{
			return false;
		}
		return Equals((Margins2)obj);
	}

	public override int GetHashCode()
	{
		// Combines the four hashes by multiplying by 397 and XORing, in the same field order each
		// time, with null fields counting as 0.
		int hash = (bottom != null) ? bottom.GetHashCode() : 0;
		hash = hash * 397 ^ ((left != null) ? left.GetHashCode() : 0);
		hash = hash * 397 ^ ((right != null) ? right.GetHashCode() : 0);
		hash = hash * 397 ^ ((top != null) ? top.GetHashCode() : 0);
		return hash;
	}

	public Margins2 Clone()
	{
		Margins2 copy = new Margins2();
		copy.Top = Top;
		copy.Bottom = Bottom;
		copy.Left = Left;
		copy.Right = Right;
		return copy;
	}

	/// <summary>
	/// For example, a rect of 0,0,200,100 whose Left and Right give 0.1, Top 0.2 and Bottom 0
	/// yields left 20, right 180, top 20 and bottom 100. Horizontal margins whose values sum above
	/// 1 make the right edge fall left of the left edge.
	/// </summary>
	public RectangleF Apply(RectangleF rect)
	{
		float width = rect.Width;
		float height = rect.Height;
		float newLeft = (float)(rect.Left + width * Left.wcp());
		float newRight = (float)(rect.Right - width * Right.wcp());
		float newTop = (float)(rect.Top + height * Top.wcp());
		float newBottom = (float)(rect.Bottom - height * Bottom.wcp());
		return RectangleF.FromLTRB(newLeft, newTop, newRight, newBottom);
	}
}
