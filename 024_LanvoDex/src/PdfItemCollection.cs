/*
 * Keeps an ordered list of PdfItem objects alongside a PdfArray that holds a PdfReference to each
 * item, and exposes that array as the DestinationObject state. Every add, insert, remove and clear
 * goes through a private helper that changes the array and the list together, so the array entry
 * at position i always refers to the list item at position i. Public methods that take an item
 * reject null before either store is touched.
 */
using LanvoDex.Actions;
using System;
using LanvoDex;

internal class PdfItemCollection : PdfCollection, DestinationObject
{
    public PdfItem this[int index]
    {
        get
        {
            return (PdfItem) this.List[index];
        }
    }

    /// <summary>
    /// Parallel reference array; only the private helpers below change it, which keeps its length
    /// and order equal to List.
    /// </summary>
    private PdfArray m_array = new PdfArray();

    public PdfItemCollection()
    {
    }

    /// <summary>
    /// The returned index comes from List.Add; because the array is appended first, both grow
    /// together, so adding a third item returns 2.
    /// </summary>
    public int AddItem(PdfItem item)
    {
        int a=11;
        if (item == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("",a));
        }
        return this.AddInternal(item);
    }

    public void InsertItem(int index, PdfItem item)
    {
        int a=17;
        if (item == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("",a));
        }
        this.InsertInternal(index, item);
    }

    public void RemoveItem(PdfItem item)
    {
        int a=5;
        if (item == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("",a));
        }
        this.RemoveInternal(item);
    }

    public void RemoveItemAt(int index)
    {
        this.RemoveAtInternal(index);
    }

    public int IndexOfItem(PdfItem item)
    {
        int a=8;
        if (item == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("",a));
        }
        return this.List.IndexOf(item);
    }

    public bool ContainsItem(PdfItem item)
    {
        int a=4;
        if (item == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("",a));
        }
        return this.List.Contains(item);
    }

    public void ClearItems()
    {
        this.ClearInternal();
    }

    private int AddInternal(PdfItem item)
    {
        this.m_array.Add(new PdfReference(item));
        return this.List.Add(item);
    }

    private void InsertInternal(int index, PdfItem item)
    {
        this.m_array.Insert(index, new PdfReference(item));
        this.List.Insert(index, item);
    }

    /// <summary>
    /// The position is found in List and then removed from both stores, so the matching array entry
    /// goes with the item.
    /// </summary>
    private void RemoveInternal(PdfItem item)
    {
        int index = this.List.IndexOf(item);
        this.m_array.RemoveAt(index);
        this.List.RemoveAt(index);
    }

    private void RemoveAtInternal(int index)
    {
        this.m_array.RemoveAt(index);
        this.List.RemoveAt(index);
    }

    private void ClearInternal()
    {
        this.m_array.Clear();
        this.List.Clear();
    }

    /// <summary>
    /// Exposes the reference array itself rather than the items, in the same order as the indexer.
    /// </summary>
    PdfObject2 DestinationObject.State
    {
        get
        {
            return this.m_array;
        }
    }
}
