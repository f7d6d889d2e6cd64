/// <summary>
/// Holds a mutable start and end page number, and neither the constructors nor the setters check
/// that start is at most end or that either is non-negative.
/// </summary>
internal class PageRange
{
    internal PageRange()
        : this(0, int.MaxValue)
    {
    }

    internal PageRange(int start, int end)
    {
        this.start = start;
        this.end = end;
    }

    internal int get_Start()
    {
        return this.start;
    }

    internal void set_Start(int value)
    {
        this.start = value;
    }

    internal int get_End()
    {
        return this.end;
    }

    internal void set_End(int value)
    {
        this.end = value;
    }

    private int start;

    private int end;
}
