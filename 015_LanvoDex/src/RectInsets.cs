/*
 * Stores four BaselineKind insets and shrinks a rectangle by them, taking each inset as a fraction
 * of the rectangle's width or height. Equality and hashing compare the four insets by value. Clone
 * gives a new holder that shares the same BaselineKind instances.
 */
using System.Drawing;

internal class RectInsets
{
	/// <summary>
	/// Each inset starts as a default BaselineKind, so the parameterless constructor leaves no side
	/// null.
	/// </summary>
	private BaselineKind bottomInset = new BaselineKind();
	private BaselineKind leftInset = new BaselineKind();
	private BaselineKind rightInset = new BaselineKind();
	private BaselineKind topInset = new BaselineKind();

	public RectInsets()
	{
	}

	public RectInsets(double left, double top, double right, double bottom)
	{
		bottomInset = BaselineKind.FromValue(bottom);
		leftInset = BaselineKind.FromValue(left);
		rightInset = BaselineKind.FromValue(right);
		topInset = BaselineKind.FromValue(top);
	}

	public RectInsets(BaselineKind left, BaselineKind top, BaselineKind right, BaselineKind bottom)
	{
		bottomInset = bottom;
		leftInset = left;
		rightInset = right;
		topInset = top;
	}

	public BaselineKind Bottom()
	{
		return bottomInset;
	}

	public void Bottom(BaselineKind value)
	{
		bottomInset = value;
	}

	public BaselineKind Top()
	{
		return topInset;
	}

	public void Top(BaselineKind value)
	{
		topInset = value;
	}

	public BaselineKind Left()
	{
		return leftInset;
	}

	public void Left(BaselineKind value)
	{
		leftInset = value;
	}

	public BaselineKind Right()
	{
		return rightInset;
	}

	public void Right(BaselineKind value)
	{
		rightInset = value;
	}

	public bool Equals(RectInsets other)
	{
		if (null == other)
		{
			return false;
		}

		if (ReferenceEquals(this, other))
		{
			return true;
		}

		// The two-argument Equals here is the static object.Equals, so a null inset on both sides
		// counts as equal.
		return Equals(other.leftInset, leftInset) && Equals(other.bottomInset, bottomInset) && Equals(other.rightInset, rightInset) && Equals(other.topInset, topInset);
	}

	public override bool Equals(object obj)
	{
		if (null == obj)
		{
			return false;
		}
		if (ReferenceEquals(this, obj))
		{
			return true;
		}
		// The type must match exactly, so a subclass instance never equals a RectInsets.
		return (obj.GetType() == typeof(RectInsets)) && Equals((RectInsets)obj);
	}

	public override int GetHashCode()
	{
		// Unchecked lets the multiply by 397 wrap on overflow, and a null inset contributes 0.
		unchecked
		{
			int len = 0;
			len = (len * 397) ^ (leftInset != null ? leftInset.GetHashCode() : 0);
			len = (len * 397) ^ (rightInset != null ? rightInset.GetHashCode() : 0);
			len = (len * 397) ^ (topInset != null ? topInset.GetHashCode() : 0);
			len = (len * 397) ^ (bottomInset != null ? bottomInset.GetHashCode() : 0);
			return len;
		}
	}

	public RectInsets Clone()
	{
		RectInsets winRect = new RectInsets();
		winRect.Top(Top());
		winRect.Bottom(Bottom());
		winRect.Left(Left());
		winRect.Right(Right());
		return winRect;
	}

	public RectangleF ApplyInsets(RectangleF rect)
	{
		float w = rect.Width;
		float h = rect.Height;

		// Left and right scale with width, top and bottom with height: a 200x100 rect at the
		// origin with left 0.1, right 0.2, top 0.1 and bottom 0 gives LTRB (20, 10, 160, 100).
		float l = (float)(rect.Left + w * Left().Value());
		float r = (float)(rect.Right - w * Right().Value());
		float t = (float)(rect.Top + h * Top().Value());
		float b = (float)(rect.Bottom - h * Bottom().Value());

		return RectangleF.FromLTRB(l, t, r, b);
	}
}
