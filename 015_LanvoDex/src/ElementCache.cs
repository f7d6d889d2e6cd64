/// <summary>
/// Keeps KeyedElement objects in a hashtable by their key; registering the same key again replaces
/// the older entry.
/// </summary>
internal class ElementCache
{
    internal void Register(KeyedElement element)
    {
        elements[element.Key()] = element;
    }

    internal KeyedElement Lookup(int key)
    {
        return (KeyedElement)elements[key];
    }

    private readonly System.Collections.Hashtable elements = new System.Collections.Hashtable();
    public ElementCache()
    {
    }
}
