/// <summary>
/// Keeps ResourceFile parts in an EntryMap keyed by their path and, when built with a
/// ZipPackageWriter, writes each part's content into that writer as it is saved. SavePart rewinds
/// the stream, adds it under the path without leading slashes, closes it and clears the part's
/// content before registering the part. Without a writer, saving only records the part. Count, the
/// indexer, ContainsPart and enumeration all read the same map.
/// </summary>
internal class PartCollection : System.Collections.IEnumerable
{
    private readonly EntryMap parts;
    private ZipPackageWriter writer;
    private System.Collections.ArrayList pendingParts;

    public PartCollection()
    {
        pendingParts = new System.Collections.ArrayList();
        parts = new EntryMap(false);
    }

    public PartCollection(ZipPackageWriter writer)
    {
        pendingParts = new System.Collections.ArrayList();
        this.writer = writer;
        parts = new EntryMap(false);
    }

    public int Count
    {
        get
        {
            return parts.Count;
        }
    }

    public ResourceFile this[string name]
    {
        get
        {
            return (ResourceFile)parts[name];
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return parts.GetValueList().GetEnumerator();
    }

    public void SavePart(ResourceFile part)
    {
        if (writer != null)
        {
            part.Content().Position = 0L;
            // Leading slashes are stripped, so "/word/document.xml" is added as
            // "word/document.xml".
            writer.AddEntry(TrimLeadingSlash(part.Path()), part.Content());
            part.Content().Close();
            part.Content(null);
        }
        parts.Add(part.Path(), part);
    }

    public void SaveAll()
    {
        foreach (ResourceFile current in pendingParts)
        {
            current.Content().Position = 0L;
            writer.AddEntry(TrimLeadingSlash(current.Path()), current.Content());
            current.Content().Close();
            current.Content(null);
        }
    }

    public bool ContainsPart(string name)
    {
        return parts.Contains(name);
    }

    private static string TrimLeadingSlash(string name)
    {
        return name.TrimStart('/');
    }
}
