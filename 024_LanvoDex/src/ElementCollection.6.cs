/*
 * Keeps Element5 items in insertion order in an ArrayList. Rendering calls
 * __n5feceb66ffc86f38d952786c on each item in index order, passing every item the same graphics
 * and offset.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class ElementCollection : RenderableBase
{
    private readonly ArrayList items;

    internal ElementCollection()
    {
        items = new ArrayList();
    }

    internal ElementCollection(int capacity)
    {
        items = new ArrayList(capacity);
    }

    internal override void __n5feceb66ffc86f38d952786c(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
        }
    }

    internal Element5 this[int index]
    {
        get
        {
            return (Element5)items[index];
        }
        set
        {
            int key = 3;
            // The setter only replaces an existing slot. An index at or past Count throws instead
            // of growing the list, so new items must go through Add.
            if (index < Count)
            {
                items[index] = value;
                return;
            }

            throw new ArgumentException(PdfNamedAction.b("", key));
        }
    }

    internal void Add(Element5 element)
    {
        items.Add(element);
    }

    internal void AddRange(ElementCollection other)
    {
        foreach (Element5 element in other.items)
        {
            Add(element);
        }
    }

    internal void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    internal int Count
    {
        get
        {
            return items.Count;
        }
    }
}
