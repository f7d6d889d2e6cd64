/// <summary>
/// Holds two integer offsets and a closed flag behind plain get/set properties with no validation,
/// so any values, including a start past the end, are kept as given.
/// </summary>
internal sealed class ParseOptions
{
    private int startOffset;

    private int endOffset;

    private bool isClosed;

    public int StartOffset
    {
        get
        {
            return startOffset;
        }
        set
        {
            startOffset = value;
        }
    }

    public int EndOffset
    {
        get
        {
            return endOffset;
        }
        set
        {
            endOffset = value;
        }
    }

    public bool IsClosed
    {
        get
        {
            return isClosed;
        }
        set
        {
            isClosed = value;
        }
    }
}
