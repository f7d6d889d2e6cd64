/// <summary>
/// Holds four independent double values, each readable and writable through a property named for
/// one side. All start at 0, and the setters store values without any check.
/// </summary>
internal class Margins
{
    private double left;

    private double top;

    private double right;

    private double bottom;

    internal double Left
    {
        get { return left; }
        set { left = value; }
    }

    internal double Top
    {
        get { return top; }
        set { top = value; }
    }

    internal double Right
    {
        get { return right; }
        set { right = value; }
    }

    internal double Bottom
    {
        get { return bottom; }
        set { bottom = value; }
    }

    public Margins()
    {
    }
}
