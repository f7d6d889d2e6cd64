/*
 * Holds an ordered list of Element values in an ArrayList, storing the result of ᜀ() on each added
 * element rather than the element itself. Duplicate copies by passing every item back through Add,
 * and Resize trims from the end or pads with new Element instances.
 */
using System.Collections;

internal class ElementCollection
{
    private readonly ArrayList items = new ArrayList();

    internal ElementCollection Duplicate()
    {
        ElementCollection copy = new ElementCollection();
        for (int i = 0; i < Count; i++)
        {
            copy.Add(this[i].ᜀ());
        }
        return copy;
    }

    internal void Add(Element element)
    {
        AddCopies(element, 1);
    }

    internal void AddCopies(Element element, int copies)
    {
        for (int i = 0; i < copies; i++)
        {
            items.Add(element.ᜀ());
        }
    }

    internal void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    internal void RemoveLast()
    {
        RemoveAt(Count - 1);
    }

    internal void Resize(int size)
    {
        // With 5 items and size 3, excess is 2 and two items are removed from the end; with size
        // 7, excess is -2 and two new elements are added.
        int excess = Count - size;
        if (excess > 0)
        {
            for (int i = 0; i < excess; i++)
            {
                RemoveLast();
            }
        }
        else if (excess < 0)
        {
            for (int i = excess; i < 0; i++)
            {
                Add(new Element());
            }
        }
    }

    internal Element this[int index]
    {
        get
        {
            return (Element)items[index];
        }
    }

    internal int Count
    {
        get
        {
            return items.Count;
        }
    }
}
