namespace MellaRio
{
    public enum AxisType
    {
        Category,
        Value,
        Serie
    }

    /// <summary>
    /// Values are powers of two, so members can be OR-ed into one value.
    /// </summary>
    public enum AxisTypes
    {
        None    =   0,
        Row     =   1,
        Column  =   2,
        Page    =   4,
        Data    =   8,
        // the callers' other names: no number of theirs reaches a file; fresh flag values after the pivot axes
        dgj = 16,
        dgk = 32,
        dgl = 64,
        man = 128,
        Horizontal = 256,
        Vertical = 512,
        Solid = 1024,
        Outline = 2048,
        // FilterItems' (SheetRecordWriter.FilterItems) name for a grouped axis and field kind: nothing sets it, a fresh flag value
        Grouped = 4096
    }
}
