/// <summary>
/// Presents at most one value as a one-by-one collection: the shape queries all report 1, and
/// Locate and Current return the same value for any coordinates. Slice and Trim return the cursor
/// itself. Stepping yields that value once, and the index queries report 0 when a value is held and
/// -1 otherwise.
/// </summary>
internal class EmptyCursor : IRowCollection
{
    private IRangeFormatter value;

    private bool done;

    private SlotKind kind;

    public int RowCount()
    {
        return 1;
    }

    public int Stride()
    {
        return 1;
    }

    public int Rank()
    {
        return 1;
    }

    public bool IsComplete()
    {
        return true;
    }

    public SlotKind Kind()
    {
        return kind;
    }

    public IRangeFormatter Locate(int row, int column)
    {
        return value;
    }

    public void Reset()
    {
        // With no value, Reset marks the cursor finished so TryStep yields nothing; otherwise
        // TryStep succeeds once per Reset.
        done = value == null;
    }

    public bool MoveTo(int row, int column)
    {
        // Only the origin, or negative offsets, are accepted.
        if (row > 0)
        {
            return false;
        }
        if (column > 0)
        {
            return false;
        }
        return true;
    }

    public bool TryStep()
    {
        if (done)
        {
            return false;
        }
        done = true;
        return true;
    }

    public IRangeFormatter Current()
    {
        return value;
    }

    public int Start()
    {
        return 0;
    }

    public int End()
    {
        return 0;
    }

    public IRowCollection Slice(int row)
    {
        return this;
    }

    public IRowCollection Trim(int column)
    {
        return this;
    }

    public virtual int FirstIndex()
    {
        if (value != null)
        {
            return 0;
        }
        return -1;
    }

    public virtual int LastIndex()
    {
        if (value != null)
        {
            return 0;
        }
        return -1;
    }

    public virtual int PreviousIndex()
    {
        if (value != null)
        {
            return 0;
        }
        return -1;
    }

    public virtual int NextIndex()
    {
        if (value != null)
        {
            return 0;
        }
        return -1;
    }
}
