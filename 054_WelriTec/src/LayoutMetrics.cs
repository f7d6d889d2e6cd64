/// <summary>
/// Mutable holder for a horizontal and vertical position as doubles plus visible and locked flags;
/// each property only reads or writes its backing field with no checks, and a new instance starts
/// at zero and false.
/// </summary>
internal class LayoutMetrics
{
    private double left;
    private double top;
    private bool isVisible;
    private bool isLocked;

    internal double Left
    {
        get
        {
            return this.left;
        }
        set
        {
            this.left = value;
        }
    }

    internal double Top
    {
        get
        {
            return this.top;
        }
        set
        {
            this.top = value;
        }
    }

    internal bool IsVisible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }

    internal bool IsLocked
    {
        get
        {
            return this.isLocked;
        }
        set
        {
            this.isLocked = value;
        }
    }
}
