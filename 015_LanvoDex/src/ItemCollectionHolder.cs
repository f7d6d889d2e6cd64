/*
 * Holds one ItemCollection, created with the holder, and always returns that same instance.
 */
using System.Drawing.Drawing2D;

internal class ItemCollectionHolder
{
    private ItemCollection items = new ItemCollection();

    public ItemCollectionHolder()
    {
    }

    public ItemCollection Items()
    {
        return this.items;
    }
}
