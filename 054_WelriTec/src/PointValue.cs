/*
 * Point made of two CoordinateValue parts. The int and Point constructors chain down to the
 * two-part one, wrapping each integer with a false flag; the default gives (0, 0).
 */
using System.Drawing;

internal class PointValue
{
    // Fields
    private readonly CoordinateValue xValue;
    private readonly CoordinateValue yValue;

    // Methods
    internal PointValue() : this(Point.Empty)
    {
        return;
    }

    internal PointValue(int x, int y) : this(new Point(x, y))
    {
        return;
    }

    /// <summary>
    /// Each coordinate is wrapped the same way, so PointValue(3, 4) holds CoordinateValue(3, false)
    /// and CoordinateValue(4, false).
    /// </summary>
    internal PointValue(Point point) : this(new CoordinateValue(point.X, false), new CoordinateValue(point.Y, false))
    {
        return;
    }

    internal PointValue(CoordinateValue x, CoordinateValue y)
    {
        this.xValue = x;
        this.yValue = y;
        return;
    }

    internal CoordinateValue X
    {
        get
        {
            return this.xValue;
        }
    }

    internal CoordinateValue Y
    {
        get
        {
            return this.yValue;
        }
    }

    public override string ToString()
    {
        // Fills a format string from a lookup call with the X and Y parts' own text forms.
        return string.Format(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(-1869948595)).wf706a1299c25f9cea7650d16f8c2ce52(), this.X.ToString(), this.Y.ToString());
    }
}
