/// <summary>
/// Pairs a `BorderKind` owner with an integer index; `CopyFrom` copies both fields from another
/// slot, which must not be null.
/// </summary>
internal class ValueSlot
{
    private BorderKind owner;
    private int index;

    internal ValueSlot(BorderKind owner, int index)
    {
        this.owner = owner;
        this.index = index;
    }

    internal ValueSlot()
    {
    }

    internal void CopyFrom(ValueSlot other)
    {
        owner = other.owner;
        index = other.index;
    }

    public BorderKind Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }
}
