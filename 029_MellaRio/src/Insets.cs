internal partial class Insets
{
    /// <summary>
    /// The four edge distances are independent and unvalidated. Each getter returns what its setter
    /// last stored, and a new instance reports 0 for all four.
    /// </summary>
    private double left;
    private double top;
    private double right;
    private double bottom;
    internal double GetLeft()
    {
        return this.left;
    }
    internal void SetLeft(double value)
    {
        this.left = value;
    }
    internal double GetTop()
    {
        return this.top;
    }
    internal void SetTop(double value)
    {
        this.top = value;
    }
    internal double GetRight()
    {
        return this.right;
    }
    internal void SetRight(double value)
    {
        this.right = value;
    }
    internal double GetBottom()
    {
        return this.bottom;
    }
    internal void SetBottom(double value)
    {
        this.bottom = value;
    }
}
