/// <summary>
/// Maps int keys to arbitrary objects in a Hashtable and exposes the record of the ActionCollector
/// it was built with.
/// </summary>
internal class ItemStore
{
    private readonly ActionCollector collector;
    private readonly System.Collections.Hashtable items = new System.Collections.Hashtable();

    public ItemStore(ActionCollector actionCollector)
    {
        this.collector = actionCollector;
    }

    public EmfRecord Document()
    {
        return this.collector.GetRecord();
    }

    public object GetItem(int key)
    {
        // A missing key returns null instead of throwing.
        return this.items[key];
    }

    public void SetItem(int key, object value)
    {
        this.items[key] = value;
    }
}
