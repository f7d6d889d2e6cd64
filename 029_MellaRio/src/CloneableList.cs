/*
 * A List that can copy itself element by element and that reads or writes past its end without
 * throwing. The hiding indexer and ExtendTo together let callers treat it like a sparse array
 * padded with nulls.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal class CloneableList<T> : List<T>, ICloneParent
where T : class
{
    public CloneableList()
    {

    }

    public CloneableList(ICollection<T> collection)
        : base(collection)
    {

    }

    /// <summary>
    /// Elements implementing ICloneable are replaced by their Clone result. All others, including
    /// nulls, are shared with the new list.
    /// </summary>
    public object CloneElements()
    {
        T res;
        CloneableList<T> list = new CloneableList<T>();
        foreach (T element in this)
        {
            if (element is ICloneable)
            {
                res = (T)((ICloneable)element).Clone();
            }
            else
            {
                res = element;
            }
            list.Add(res);
        }
        return list;
    }

    /// <summary>
    /// Works like CloneElements but goes through ICloneParent, passing parent to each element's own
    /// Clone. Null slots and other elements are shared as they are.
    /// </summary>
    public object Clone(object parent)
    {
        T item;
        ICloneParent clonable;
        CloneableList<T> list = new CloneableList<T>();
        foreach (T element in this)
        {
            item = element;
            clonable = element as ICloneParent;
            if (clonable != null)
            {
                item = (T)clonable.Clone(parent);
            }
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// Hides the List indexer only when it is called through this type. A read out of range returns
    /// null instead of throwing, and a write first grows the list so that ind exists.
    /// </summary>
    public new T this[int ind]
    {
        get
        {
            if (0 <= ind && ind < Count)
            {
                return base[ind];
            }
            return default(T);
        }
        set
        {
            this.ExtendTo(ind + 1);
            base[ind] = value;
        }
    }

    /// <summary>
    /// Pads with null entries up to count. For example, with Count 2, ExtendTo(5) appends 3 nulls.
    /// When the list is already long enough, nothing happens.
    /// </summary>
    public void ExtendTo(int count)
    {
        int currentCount = Count;
        //当前行数目小于要增加的数目
        if (currentCount < count)
        {
            this.AddRange(new T[count - currentCount]);
        }
    }
}
