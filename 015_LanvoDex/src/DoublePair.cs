/*
 * Holds a mutable pair of doubles that compare by value, plus a static Minimum pair whose two
 * coordinates are both double.MinValue.
 */
using LanvoDex.Actions;

internal class DoublePair
{
    private double x;
    private double y;
    public static DoublePair Minimum;

    public DoublePair(double x, double y)
    {
        X = x;
        Y = y;
    }

    public double X
    {
        get { return x; }
        set { x = value; }
    }

    public double Y
    {
        get { return y; }
        set { y = value; }
    }

    /// <summary>
    /// Arguments that are not a DoublePair, null included, fall back to object.Equals, which
    /// compares references. A NaN coordinate makes a pair unequal even to itself.
    /// </summary>
    public override bool Equals(object obj)
    {
        DoublePair other = obj as DoublePair;
        if (other == null)
        {
            return base.Equals(obj);
        }
        if (other.X != X)
        {
            return false;
        }
        return other.Y == Y;
    }

    /// <summary>
    /// The hash comes from a string formatted from X and Y, so changing either coordinate after the
    /// pair is stored in a hashed collection changes its hash.
    /// </summary>
    public override int GetHashCode()
    {
        int key = 2;
        return string.Format(PdfNamedAction.b("", key), (object)X, (object)Y).GetHashCode();
    }

    static DoublePair()
    {
        Minimum = new DoublePair(double.MinValue, double.MinValue);
    }
}
