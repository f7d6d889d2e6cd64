internal partial class BorderSpacing
{
    /// <summary>
    /// All four edge values start at zero, and the properties store whatever they are given with no
    /// range or sign check, so negative or NaN values pass through unchanged.
    /// </summary>
    private double top;
    private double bottom;
    private double left;
    private double right;

    internal double Top
    {
        get { return top; }
        set { top = value; }
    }

    internal double Bottom
    {
        get { return bottom; }
        set { bottom = value; }
    }

    internal double Left
    {
        get { return left; }
        set { left = value; }
    }

    internal double Right
    {
        get { return right; }
        set { right = value; }
    }
}
