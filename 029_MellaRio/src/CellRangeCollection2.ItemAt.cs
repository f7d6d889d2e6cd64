// Written from its callers (the comment readers, writers and range copies): the comment (CellEntry2) at an index of the
// sheet's comment list (CellRangeCollection2.Cells.cs), its indexer under the other names they give it, as EntryAt (another CellRangeCollection2 partial).
internal partial class CellRangeCollection2
{
    internal CellEntry2 ItemAt(int index)
    {
        return this[index];
    }

    internal CellEntry2 GetAt(int index)
    {
        return this[index];
    }

    internal CellEntry2 GetEntry(int index)
    {
        return this[index];
    }

    internal CellEntry2 GetItem(int index)
    {
        return this[index];
    }
}
