/*
 * A CollectionBase list of sprᵵ entries, added in order and read back by zero-based index through
 * a cast.
 */
using System.Collections;

internal class FontEntryCollection : CollectionBase
{
    public FontEntryCollection()
    {
    }

    public void AddEntry(sprᤵ font)
    {
        List.Add(font);
    }

    public sprᤵ this[int key]
    {
        get
        {
            return (sprᤵ)List[key];
        }
    }
}
