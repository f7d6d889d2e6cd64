/*
 * Stores ArchiveEntry objects in an untyped inner list; the indexer casts back and yields null for
 * any item that is not an ArchiveEntry.
 */
using System.Collections;

internal sealed class DocumentItemCollection : CollectionBase
{
    public void Add(ArchiveEntry entry)
    {
        InnerList.Add(entry);
    }

    public ArchiveEntry this[int index]
    {
        get
        {
            return InnerList[index] as ArchiveEntry;
        }
    }

    public DocumentItemCollection Clone()
    {
        var temp = new DocumentItemCollection();
        // Copies references only, so both collections share the same entries.
        if (InnerList.Count > 0) temp.InnerList.AddRange(InnerList);
        return temp;
    }
}
