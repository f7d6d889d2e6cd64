/*
 * Point2 is an immutable pair of integer coordinates with value equality, so two separate
 * instances holding the same X and Y count as equal and share a hash code.
 */
using System;

internal class Point2
{
    private readonly int x;
    private readonly int y;

    public Point2(int x, int y)
    {
        this.y = y;
        this.x = x;
    }

    public int X
    {
        get
        {
            return this.x;
        }
    }

    public int Y
    {
        get
        {
            return this.y;
        }
    }

    public bool Equals(Point2 other)
    {
        if (object.ReferenceEquals((object)null, other))
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        // Two points are equal only when both coordinates match.
        if (other.y != this.y)
        {
            return false;
        }
        return other.x == this.x;
    }

    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals((object)null, obj))
        {
            return false;
        }
        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }
        // The type must match exactly, so an instance of a subclass never equals a Point2, and
        // a.Equals(b) gives the same answer as b.Equals(a).
        if ((object)obj.GetType() != typeof(Point2))
        {
            return false;
        }
        return this.Equals((Point2)obj);
    }

    public override int GetHashCode()
    {
        // Multiplication binds tighter than XOR, so (1, 2) hashes to 2*397 = 794, then 794 ^ 1 =
        // 795.
        return this.y * 397 ^ this.x;
    }
}
