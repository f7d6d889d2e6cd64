using System.Collections;

// Written from its caller: the entries in reference-index order, as SheetSerializer hands them to the
// EXTERNSHEET record (ChunkedListPacket.Entries).
internal partial class SheetReferenceTable
{
    internal void CopyTo(ArrayList list)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            list.Add(entries[i]);
        }
    }
}
