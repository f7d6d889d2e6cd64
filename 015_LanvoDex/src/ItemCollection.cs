/*
 * Keeps field widgets in two parallel lists. The base List holds the widgets, and a PDF array
 * holds an IndirectObjectEntry wrapping each one, which IProvider2.Content exposes. Each public
 * method that takes a widget rejects null first. Every change then goes through a Do method that
 * alters both lists at the same index, so position i in one matches position i in the other.
 */
using LanvoDex;
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

internal class ItemCollection : PdfCollection, IProvider2
{
    private PdfArray2 items = new PdfArray2();

    public ItemCollection()
    {
    }

    #region 方法

    public int Add(PdfFieldWidget2 field)
    {
        if (field == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        // The returned index is the one List.Add reports for the new widget.
        return DoAdd(field);
    }

    public void Insert(int index, PdfFieldWidget2 field)
    {
        if (field == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        DoInsert(index, field);
    }

    public void Remove(PdfFieldWidget2 field)
    {
        if (field == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        DoRemove(field);
    }

    public void RemoveAt(int index)
    {
        DoRemoveAt(index);
    }

    public int IndexOf(PdfFieldWidget2 field)
    {
        if (field == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }

        return List.IndexOf(field);
    }

    public bool Contains(PdfFieldWidget2 field)
    {
        if (field == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        return List.Contains(field);
    }

    public void Clear()
    {
        DoClear();
    }

    private int DoAdd(PdfFieldWidget2 field)
    {
        items.Add(new IndirectObjectEntry(field));

        return List.Add(field);
    }

    private void DoInsert(int index, PdfFieldWidget2 field)
    {
        items.Insert(index, new IndirectObjectEntry(field));

        List.Insert(index, field);
    }

    private void DoRemove(PdfFieldWidget2 field)
    {
        // The index comes from List, so a widget added twice is removed at its first position in
        // both lists.
        int index = List.IndexOf(field);

        items.RemoveAt(index);

        List.RemoveAt(index);
    }

    private void DoRemoveAt(int index)
    {
        items.RemoveAt(index);

        List.RemoveAt(index);
    }

    private void DoClear()
    {
        items.Clear();

        List.Clear();
    }

    IEnabledState IProvider2.Content
    {
        get
        {
            return items;
        }
    }

    #endregion

    #region 属性

    /// <summary>
    /// The indexer is read-only, so the lists change only through the mutators that keep the array
    /// in step.
    /// </summary>
    public PdfFieldWidget2 this[int index]
    {
        get
        {
            return (PdfFieldWidget2)List[index];
        }
    }

    #endregion
}
