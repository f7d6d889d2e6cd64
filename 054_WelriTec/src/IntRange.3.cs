/// <summary>
/// Half-open integer range [start, end): Contains is true for start ≤ value &lt; end, so (2, 5)
/// holds 2, 3 and 4 but not 5. Length is end − start. The setters don't check order, so an end
/// below start gives a negative Length.
/// </summary>
internal class IntRange
{
    private int start;

    private int end;

    internal IntRange()
    {
    }

    internal IntRange(int start, int end)
    {
        this.start = start;
        this.end = end;
    }

    internal bool Contains(int value)
    {
        if (value < start)
        {
            return false;
        }

        return value < end;
    }

    internal bool IsEmpty()
    {
        return start == end;
    }

    internal int Start()
    {
        return start;
    }

    internal void Start(int value)
    {
        start = value;
    }

    internal int End()
    {
        return end;
    }

    internal void End(int value)
    {
        end = value;
    }

    internal int Length()
    {
        return end - start;
    }
}
