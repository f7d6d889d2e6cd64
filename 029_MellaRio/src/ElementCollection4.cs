/*
 * Keeps an ordered list of ShapeStyle5 items for an owner object. Callers can add existing items
 * or create new ones bound to this collection, and ApplyToAll passes every item the same Canvas,
 * in list order.
 */
using System;
using System.Collections;

internal class ElementCollection4 : CollectionBase
{
    private object owner;

    internal ElementCollection4(object owner)
    {
        this.owner = owner;
        return;
    }

    public ShapeStyle5 this[int index]
    {
        get
        {
            // The cast assumes each stored entry is a ShapeStyle5. An index outside 0..Count-1
            // throws from the inner ArrayList.
            return (ShapeStyle5)(this.InnerList[index]);
        }
    }

    public int AddItem(ShapeStyle5 item)
    {
        return this.InnerList.Add(item);
    }

    public ShapeStyle5 AddNewItem(ShadowKind kind)
    {
        ShapeStyle5 item = new ShapeStyle5(this, kind);
        this.InnerList.Add(item);
        return item;
    }

    public void ApplyToAll(Canvas canvas)
    {
        IEnumerator enumerator = this.InnerList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ((ShapeStyle5)(enumerator.Current)).aors(canvas, false);
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        return;
    }
}
