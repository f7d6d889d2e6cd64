/// <summary>
/// Holds a name and an untyped list of items grouped under it.
/// </summary>
internal class ItemGroup
{
    public ItemGroup()
    {
    }
    internal string Name;

    internal System.Collections.ArrayList Items = new System.Collections.ArrayList();
}
