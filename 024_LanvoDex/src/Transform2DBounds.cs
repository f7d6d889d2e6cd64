/*
 * Holds four edge insets as ScaledValue fractions and shrinks a rectangle by them. Equality and
 * hashing compare the four values rather than the reference, and Clone builds a new instance with
 * the same four values. Inset moves each edge inward by its fraction of the rectangle's width or
 * height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;


internal class Transform2DBounds
{
    private ScaledValue bottom = new ScaledValue();

    private ScaledValue left = new ScaledValue();

    private ScaledValue right = new ScaledValue();

    private ScaledValue top = new ScaledValue();

    public Transform2DBounds()
    {
    }

    public Transform2DBounds(double leftValue, double topValue, double rightValue, double bottomValue)
    {
        this.bottom = ScaledValue.FromValue(bottomValue);
        this.left = ScaledValue.FromValue(leftValue);
        this.right = ScaledValue.FromValue(rightValue);
        this.top = ScaledValue.FromValue(topValue);
    }

    /// <summary>
    /// The given values are stored as they are. GetHashCode treats a null side as 0, but Inset
    /// calls Value on every side and so needs all four to be non-null.
    /// </summary>
    public Transform2DBounds(ScaledValue leftValue, ScaledValue topValue, ScaledValue rightValue, ScaledValue bottomValue)
    {
        this.bottom = bottomValue;
        this.left = leftValue;
        this.right = rightValue;
        this.top = topValue;
    }

    public ScaledValue Bottom()
    {
        return this.bottom;
    }

    public void Bottom(ScaledValue value)
    {
        this.bottom = value;
    }

    public ScaledValue Top()
    {
        return this.top;
    }

    public void Top(ScaledValue value)
    {
        this.top = value;
    }

    public ScaledValue Left()
    {
        return this.left;
    }

    public void Left(ScaledValue value)
    {
        this.left = value;
    }

    public ScaledValue Right()
    {
        return this.right;
    }

    public void Right(ScaledValue value)
    {
        this.right = value;
    }

    /// <summary>
    /// Compares the four sides with object.Equals, so the result depends on ScaledValue equality,
    /// and two null sides count as equal.
    /// </summary>
    public bool Equals(Transform2DBounds other)
    {
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        return object.Equals(other.bottom, this.bottom) && object.Equals(other.left, this.left) && object.Equals(other.right, this.right) && object.Equals(other.top, this.top);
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
        // The exact type check means an instance of a subclass never equals a Transform2DBounds
        // through this overload.
        if (obj.GetType() != typeof(Transform2DBounds))
        {
            return false;
        }
        return this.Equals((Transform2DBounds)obj);
    }

    /// <summary>
    /// Folds the four side hashes together with the multiplier 397, in the order bottom, left,
    /// right, top, using 0 for a null side.
    /// </summary>
    public override int GetHashCode()
    {
        int result = this.bottom != null ? this.bottom.GetHashCode() : 0;
        result = result * 397 ^ (this.left != null ? this.left.GetHashCode() : 0);
        result = result * 397 ^ (this.right != null ? this.right.GetHashCode() : 0);
        result = result * 397 ^ (this.top != null ? this.top.GetHashCode() : 0);
        return result;
    }

    public Transform2DBounds Clone()
    {
        Transform2DBounds clone = new Transform2DBounds();
        clone.Top(this.Top());
        clone.Bottom(this.Bottom());
        clone.Left(this.Left());
        clone.Right(this.Right());
        return clone;
    }

    /// <summary>
    /// For example, a rectangle of (0,0,200,100) with left 0.1, right 0.2, top 0.1 and bottom 0
    /// gives left 20, right 160, top 10 and bottom 100, which is a 140x90 rectangle at (20,10).
    /// Left and right fractions that sum above 1 yield a negative width.
    /// </summary>
    public RectangleF Inset(RectangleF rectangle)
    {
        float width = rectangle.Width;
        float height = rectangle.Height;
        float left = (float)((double)rectangle.Left + (double)width * this.Left().Value());
        float right = (float)((double)rectangle.Right - (double)width * this.Right().Value());
        float top = (float)((double)rectangle.Top + (double)height * this.Top().Value());
        float bottom = (float)((double)rectangle.Bottom - (double)height * this.Bottom().Value());
        return RectangleF.FromLTRB(left, top, right, bottom);
    }
}
