/// <summary>
/// Returns a new, separate ElementFactory each time an element is requested.
/// </summary>
internal class ElementFactory : ChildItem
{
    public override ColorItem CreateElement()
    {
        return new ElementFactory();
    }

    public ElementFactory()
    {
    }
}
