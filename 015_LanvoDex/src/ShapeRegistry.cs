/// <summary>
/// Keeps shape entries in a hashtable keyed by each entry's nke() value; registering a repeated key
/// replaces the earlier entry.
/// </summary>
internal class ShapeRegistry
{
    private readonly System.Collections.Hashtable shapes = new System.Collections.Hashtable();

    internal void Register(ShapeEntry entry)
    {
        shapes[entry.nke()] = entry;
    }

    internal ShapeEntry Find(int id)
    {
        return (ShapeEntry)shapes[id];
    }
}
