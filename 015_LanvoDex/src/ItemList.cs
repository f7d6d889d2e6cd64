/*
 * Holds a live ArrayList of items and accepts a Visitor by passing itself back to it.
 */
using System.Collections;

internal class ItemList : IListenerRegistry
{
    private ArrayList items = new ArrayList();

    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList Items()
    {
        return items;
    }

    public void __n5feceb66ffc86f38d952786c(Visitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(this);
    }
}
