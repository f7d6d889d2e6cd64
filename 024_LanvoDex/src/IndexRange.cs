/// <summary>
/// Stores a start and an end integer with no check that start precedes end.
/// </summary>
internal class IndexRange
{
    private int start;
    private int end;

    public int GetStart()
    {
        return start;
    }

    public void SetStart(int value)
    {
        start = value;
    }

    public int GetEnd()
    {
        return end;
    }

    public void SetEnd(int value)
    {
        end = value;
    }
}
