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

    public FieldRecord this[string name]
    {
        get
        {
            return (FieldRecord)parts[name];
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return parts.GetValueList().GetEnumerator();
    }

    public void SavePart(FieldRecord part)
    {
        if (writer != null)
        {
            part.achq().Position = 0L;
            writer.AddEntry(TrimLeadingSlash(part.achn()), part.achq());
            part.achq().Close();
            part.achr(null);
        }
        parts.Add(part.achn(), part);
    }

    public void SaveAll()
    {
        foreach (FieldRecord current in pendingParts)
        {
            current.achq().Position = 0L;
            writer.AddEntry(TrimLeadingSlash(current.achn()), current.achq());
            current.achq().Close();
            current.achr(null);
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
