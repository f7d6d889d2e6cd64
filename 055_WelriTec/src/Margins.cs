internal class Margins
{
    private int left;
    private int top;
    private int right;
    private int bottom;

    /// <summary>
    /// The left margin.
    /// </summary>
    internal int Left
    {
        get { return left; }
        set { left = value; }
    }

    /// <summary>
    /// The top margin.
    /// </summary>
    internal int Top
    {
        get { return top; }
        set { top = value; }
    }

    /// <summary>
    /// The right margin.
    /// </summary>
    internal int Right
    {
        get { return right; }
        set { right = value; }
    }

    /// <summary>
    /// The bottom margin.
    /// </summary>
    internal int Bottom
    {
        get { return bottom; }
        set { bottom = value; }
    }
}
