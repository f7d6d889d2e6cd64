/*
 * Collects byte arrays and strings, each wrapped in an spr᭫ object, in an untyped list and hands
 * them back as a SerializerBase array.
 */
using System.Collections;

internal class ItemCollector2 : CollectorBase
{
    private ArrayList items = new ArrayList();

    public ItemCollector2()
    {
    }

    internal override SerializerBase[] GetItems()
    {
        if (items != null && items.Count != 0)
        {
            // ToArray with a type copies the list into a typed array, throwing
            // InvalidCastException if any element is not a SerializerBase.
            return (SerializerBase[])items.ToArray(typeof(SerializerBase));
        }

        // An empty array rather than null lets callers iterate without a null check.
        return new SerializerBase[0];
    }

    internal void AddBytes(byte[] A_0)
    {
        if (items == null)
        {
            items = new ArrayList();
        }

        items.Add(new spr᭫(A_0));
    }

    internal void AddText(string A_0)
    {
        if (items == null)
        {
            items = new ArrayList();
        }

        items.Add(new spr᭫(A_0));
    }
}
