/*
 * Stores GdiObjectPair items by integer index; setting an index again replaces its item, and an
 * index never set reads as null.
 */
using System.Collections;

internal class IndexedElementMap
{
    private readonly Hashtable items = new Hashtable();

    internal void SetItem(int index, GdiObjectPair item)
    {
        this.items[index] = item;
    }

    internal GdiObjectPair GetItem(int index)
    {
        return ((GdiObjectPair)(this.items[index]));
    }
}
