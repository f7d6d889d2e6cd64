/// <summary>
/// Holds a name and a CollectionItem, both set once in the constructor and returned unchanged by
/// Name() and Source(), since nothing else assigns them.
/// </summary>
internal class ResourceEntry
{
    private string name;
    private CollectionItem source;
    public ResourceEntry(string name, CollectionItem source)
    {
        this.name = name;
        this.source = source;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CollectionItem Source()
    {
        return source;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        return name;
    }
}
