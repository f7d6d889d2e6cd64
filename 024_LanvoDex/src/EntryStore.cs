/// <summary>
/// Stores AxisLine values by integer index in a private IndexMap; Load casts the stored object back
/// to AxisLine and returns a fresh AxisLine whenever the map yields null, so callers never receive
/// null.
/// </summary>
internal class EntryStore
{
    internal void Store(int index, AxisLine value)
    {
        map.aoby(index, value);
    }
    internal AxisLine Load(int index)
    {
        AxisLine line = (AxisLine)map.aobx(index);
        if (line == null)
        {
            return new AxisLine();
        }
        return line;
    }
    private readonly IndexMap map = new IndexMap();
    public EntryStore()
    {
    }
}
