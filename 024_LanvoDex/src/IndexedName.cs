/// <summary>
/// Holds an index, name and label that are set once in the constructor and read back through
/// getters; nothing changes them afterwards.
/// </summary>
internal class IndexedName
{
    private readonly string label;
    private readonly int index;
    private readonly string name;

    public IndexedName(int index, string name, string label)
    {
        this.index = index;
        this.name = name;
        this.label = label;
    }

    public int GetIndex()
    {
        return index;
    }

    public string GetName()
    {
        return name;
    }

    public string GetLabel()
    {
        return label;
    }
}
