internal partial class IndexRange
{
    internal string Label;
    internal int FirstIndex;
    internal int LastIndex;

    internal IndexRange()
    {
        // The label starts null and both indexes start at -1 until assigned.
        this.Label = null;
        this.FirstIndex = -1;
        this.LastIndex = -1;
    }
}
