/// <summary>
/// An Element spanning a start and a length that also holds child elements in an ItemCollection2,
/// with count, append and indexed read.
/// </summary>
internal class EntryCollection2 : Element
{
    private ItemCollection2 entries;
	public EntryCollection2(int start, int length) : base(start, length)
    {
        entries = new ItemCollection2();
    }
    
    public int Count
    {
        get { return entries.Count; }
    }
    
    public void Add(Element entry)
    {
        entries.Add(entry);
    }
    
    public Element this[int index]
    {
        get { return entries[index]; }
    }
    
    /// <summary>
    /// Returns the inner collection itself rather than an enumerator, so callers use it with
    /// foreach.
    /// </summary>
    public System.Collections.IEnumerable GetEnumerator()
    {
        return entries;
    }
}
