/// <summary>
/// Holds a start and an end integer, both zero until set; nothing here orders or checks them.
/// </summary>
internal class IndexRange2
{
    private int start;
    private int end;

    public int Start()
    {
        return start;
    }

    public void SetStart(int value)
    {
        start = value;
    }

    public int End()
    {
        return end;
    }

    public void SetEnd(int value)
    {
        end = value;
    }
}
