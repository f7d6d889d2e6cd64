/*
 * Wraps an untyped ArrayList as a list of Element objects, with append, removal, indexed reads and
 * enumeration. Removals do nothing when the item is absent or the index is too large.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

internal class ElementList: IEnumerable
{
    /// <summary>
    /// On an empty list this indexes -1, and the indexer returns null for it instead of throwing.
    /// </summary>
    public Element Last()
	{
        return this[this.Count() - 1];
	}

    public void Append(Element A_0)
    {
        this.items.Add(A_0);
    }

    public void Remove(Element A_0)
    {
        if (this.items.Contains(A_0))
            this.items.Remove(A_0);
    }

    public void RemoveAt(int A_0)
    {
        if (this.Count() > A_0)
            this.items.RemoveAt(A_0);
    }

    public void Clear()
    {
        this.items.Clear();
    }


    public Element this[int A_0]
    {
        get
        {
            if (this.Count() > 0)
                return (Element) this.items[A_0];

            return null;
        }
    }

    private ArrayList items = new ArrayList();

    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    public int Count()
    {
        return this.items.Count;
    }
}
