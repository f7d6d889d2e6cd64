// Other names under which the callers (formula evaluators, record writers, the other parts of Allocator) reach the sheet that owns these cells.
internal partial class Allocator
{
    internal Worksheet2 Worksheet()
    {
        return owner;
    }

    internal Worksheet2 GetWorksheet()
    {
        return owner;
    }

    internal Worksheet2 Sheet()
    {
        return owner;
    }

    internal Worksheet2 aect()
    {
        return owner;
    }

    internal Worksheet2 aecb
    {
        get { return owner; }
    }

    // The column format list (its one EntryList3, FormatTable()) under the name the column-style table, the sheet
    // readers and the worksheet writer give it (aeed().HeadEntry, ReadEntry).
    internal EntryList3 aeed()
    {
        return FormatTable();
    }

    // The row list (Cells(): the CellRunList of Tracks) under the name the row enumerator, the sheet readers and the
    // formula evaluators give it (aecs().GetEnumerator(), EnsureBlock, tvt).
    internal CellRunList aecs()
    {
        return Cells();
    }
}
