/*
 * Holds a list of LabelItem entries that share the owner passed to the constructor; adding a value
 * wraps it in a new LabelItem, appends it and returns it, and the params overload adds each value
 * in order through the single-value version.
 */
using System.Collections;

#pragma warning disable 1591
internal class ShapeCollection3 : CollectionBase, IEntryList
{
    public IEntry this[int index]
    {
        get
        {
            return (IEntry)base.InnerList[index];
        }
    }

    internal LabelItem GetNode(int index)
    {
        return (LabelItem)base.InnerList[index];
    }

    internal ShapeCollection3(LabelItem style)
    {
        this.owner = style;
    }

    public IEntry __n5feceb66ffc86f38d952786c(object value)
    {
        LabelItem item = new LabelItem(this.owner, value);
        base.InnerList.Add(item);
        return item;
    }

    public void __n5feceb66ffc86f38d952786c(params object[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            this.__n5feceb66ffc86f38d952786c(values[i]);
        }
    }

    private LabelItem owner;
}
