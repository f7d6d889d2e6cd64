/*
 * An immutable integer width and height pair with value equality: two instances are equal when
 * both dimensions match, and equal sizes hash alike.
 */
using System;

internal class IntSize
{
    private readonly int width;

    private readonly int height;

    public IntSize(int width, int height)
    {
        this.height = height;
        this.width = width;
    }

    public int Width
    {
        get { return this.width; }
    }

    public int Height
    {
        get { return this.height; }
    }

    public bool Equals(IntSize other)
    {
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        if (other.height != this.height)
        {
            return false;
        }
        return other.width == this.width;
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
        // An exact type check means an instance of a subclass never equals an IntSize, even when
        // the dimensions match.
        if (obj.GetType() != typeof(IntSize))
        {
            return false;
        }
        return this.Equals((IntSize)obj);
    }

    public override int GetHashCode()
    {
        // Multiplying height by 397 before the XOR keeps swapped sizes apart: width 2 and height 3
        // give 1191^2 = 1189, while width 3 and height 2 give 794^3 = 793.
        return this.height * 397 ^ this.width;
    }
}
