/// <summary>
/// Pairs a name with an untyped ArrayList of items that starts empty.
/// </summary>
internal class NamedItemList2
{
    internal string Name;
    internal System.Collections.ArrayList Items = new System.Collections.ArrayList();

    public NamedItemList2()
    {
    }
}
