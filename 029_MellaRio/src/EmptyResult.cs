// Class held by no folder: an area of one cell holding a single operand (null: an empty cell), written from
// its callers (the row cursor and one-column view give one cell of their area through it, a reference with a
// bad sheet gives its error through it, Operand.ToArea gives a value as an area). It walks like
// CellRangeCursor: only a stored (non-null) cell is visited.
internal class EmptyResult : AreaTag
{
    private readonly Operand value;

    private bool visited;

    public EmptyResult(Operand value)
    {
        this.value = value;
    }

    public int Width()
    {
        return 1;
    }

    public int Length()
    {
        return 1;
    }

    public int Count()
    {
        return 1;
    }

    public bool IsSingle()
    {
        return true;
    }

    public Operand FindItem(int row, int column)
    {
        return value;
    }

    public NodeKind5 Kind()
    {
        return NodeKind5.ExactlyOne;
    }

    public void Reset()
    {
        visited = false;
    }

    public bool MoveTo(int row, int column)
    {
        if (value == null || column > 0)
        {
            return false;
        }
        visited = true;
        return true;
    }

    public bool MoveNext()
    {
        if (visited || value == null)
        {
            return false;
        }
        visited = true;
        return true;
    }

    public Operand Current()
    {
        return value;
    }

    public int BaseOffset()
    {
        return 0;
    }

    public int CurrentOffset()
    {
        return 0;
    }

    public AreaTag MoveBy(int row)
    {
        return this;
    }

    public AreaTag ResolveAt(int column)
    {
        return this;
    }

    public int LowOrder()
    {
        return value != null ? 0 : -1;
    }

    public int HighOrder()
    {
        return value != null ? 0 : -1;
    }

    public int LowOffset()
    {
        return value != null ? 0 : -1;
    }

    public int HighOffset()
    {
        return value != null ? 0 : -1;
    }
}
