/// <summary>
/// A half-open integer range, [start, end). For example, Range2(3, 5) contains 3 and 4 but not 5,
/// and has length 2. No ordering is enforced: if end is less than start, Length is negative and
/// Contains is always false.
/// </summary>
internal class Range2
{
    private int start;

    private int end;

    internal Range2()
    {
    }

    internal Range2(int start, int end)
    {
        this.start = start;
        this.end = end;
    }

    internal bool Contains(int position)
    {
        if (position >= start)
        {
            return position < end;
        }
        return false;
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
