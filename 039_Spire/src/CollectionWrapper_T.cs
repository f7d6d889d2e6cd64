/*
 * Exposes a TreeTableContext as a strongly typed list of TypedItem<T>, forwarding almost every
 * call to that inner context and casting the results back to TypedItem<T>. The non-generic IList,
 * ICollection and ISortableList members cast their arguments and route through the typed public
 * methods, so each operation has one forwarding path. Revision is the only state kept on the
 * wrapper itself. Enumeration uses TypedEnumerator<T>, which hands the inner context to
 * EnumeratorBase and casts each current item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// Class wrapper for element with type
/// </summary>
/// <typeparam name="T"></typeparam>
class TypedList<T> : ISortableList, IList<TypedItem<T>>, ISupportInitialize
{
    /// <summary>
    /// Created once in the constructor and never reassigned here, so every forwarded call reaches
    /// the same context.
    /// </summary>
    private TreeTableContext m_wrappee;
    /// <summary>
    /// Held only on the wrapper and not forwarded; nothing in this class changes it except the
    /// Revision setter.
    /// </summary>
    private int m_revision;

    /// <summary>
    /// Construct 
    /// </summary>
    /// <param name="isNewElementsOnClient"></param>
    public TypedList(bool isNewElementsOnClient)
    {
        m_wrappee = new TreeTableContext(isNewElementsOnClient);
        // Points the context's tag back at this wrapper. The Tag property reads and writes the
        // context's tag, so assigning Tag replaces this back-reference.
        m_wrappee.Tag = this;
    }

    #region IOwnedCollection Members

    ///<summary>
    /// Get or set the tag of the collection.
    ///</summary>
    public object Tag
    {
        get
        {
            return m_wrappee.Tag;
        }
        set
        {
            m_wrappee.Tag = value;
        }
    }

    ///<summary>
    /// Gets or sets the revision of the collection.
    ///</summary>
    public int Revision
    {
        get
        {
            return m_revision;
        }
        set
        {
            m_revision = value;
        }
    }

    ///<summary>
    /// Gets the inner context of the collection.
    ///</summary>
    public TreeTableContext Inner
    {
        get
        {
            return m_wrappee;
        }
    }
    #endregion

    public void Dispose()
    {
        m_wrappee.Dispose();
        // Suppresses finalization only after the inner context is disposed; if that call throws,
        // this line is not reached.
        GC.SuppressFinalize(this);
    }

    #region Sorting

    public ITreeNode GetSortDescriptor()
    {
        return m_wrappee.GetSortDescriptor();
    }

    public bool GetIsSorted()
    {
        return m_wrappee.GetIsSorted();
    }

    public IComparer GetSortComparer()
    {
        return m_wrappee.GetSortComparer();
    }

    public void SetSortComparer(IComparer comparer)
    {
        m_wrappee.SetSortComparer(comparer);
    }

    public bool GetAllowSorting()
    {
        return m_wrappee.GetAllowSorting();
    }

    #endregion

    #region ISupportInitialize Members

    public void BeginInit()
    {
        m_wrappee.BeginInit();
    }

    public void EndInit()
    {
        m_wrappee.EndInit();
    }

    #endregion
    #region Operation

    /// <summary>
    /// Hands the item to the context and casts its return value back. A returned object that is not
    /// a TypedItem&lt;T&gt; throws InvalidCastException.
    /// </summary>
    public TypedItem<T> Attach(TypedItem<T> value)
    {
        return (TypedItem<T>)m_wrappee.ApplySortItem(value);
    }

    /// <summary>
    /// Casts first and then goes through Attach, so an ITreeItem of another type throws before the
    /// context sees it.
    /// </summary>
    ITreeItem ISortableList.ApplySortItem(ITreeItem value)
    {
        return Attach((TypedItem<T>)value);
    }

    public TypedItem<T> Detach(TypedItem<T> value)
    {
        return (TypedItem<T>)m_wrappee.RemoveSortItem(value);
    }

    ITreeItem ISortableList.RemoveSortItem(ITreeItem value)
    {
        return Detach((TypedItem<T>)value);
    }

    public TypedItem<T> ReplaceWith(object element, TypedItem<T> obj)
    {
        return (TypedItem<T>)m_wrappee.ReplaceWith(element, obj);
    }

    public int Locate(object element)
    {
        return m_wrappee.Locate(element);
    }


    public TypedItem<T> Find(object element)
    {
        return (TypedItem<T>)m_wrappee.Find(element);
    }
    public TypedItem<T> Lookup(object element)
    {
        return (TypedItem<T>)m_wrappee.Lookup(element);
    }
    public TypedItem<T> this[int index]
    {
        get
        {
            return (TypedItem<T>)m_wrappee[index];
        }
        set
        {
            // The value is cast to ITreeNode before storage, so the context holds it under the
            // node type.
            m_wrappee[index] = (ITreeNode)value;
        }
    }
    #endregion




    #region IList<T> members

    public void Insert(int index, TypedItem<T> item)
    {
        m_wrappee.Insert(index, (ITreeNode)item);
    }


    public bool Remove(TypedItem<T> item)
    {
        return m_wrappee.Remove((ITreeNode)item);
    }

    public void RemoveAt(int index)
    {
        m_wrappee.RemoveAt(index);
    }

    public int IndexOf(TypedItem<T> item)
    {
        return m_wrappee.IndexOf((ITreeNode)item);
    }

    public int Count
    {
        get { return m_wrappee.GetCount(); }
    }

    public bool IsReadOnly
    {
        get { return m_wrappee.IsReadOnly; }
    }

    public int Append(TypedItem<T> item)
    {
        return m_wrappee.Append((ITreeNode)item);
    }

    /// <summary>
    /// The index that Append returns is discarded, because ICollection&lt;T&gt;.Add returns void.
    /// </summary>
    void ICollection<TypedItem<T>>.Add(TypedItem<T> item)
    {
        Append(item);
    }

    public void Clear()
    {
        m_wrappee.Clear();
    }

    public bool Contains(TypedItem<T> item)
    {
        // A null item is answered locally with false, without calling the context.
        if (item == null)
        {
            return false;
        }

        return m_wrappee.Contains((ITreeNode)item);
    }

    public void CopyTo(TypedItem<T>[] array, int index)
    {
        // Casting through object moves the array check to run time. It succeeds only when the
        // actual array is assignable to ITreeNode[].
        m_wrappee.CopyTo((ITreeNode[])(object)array, index);
    }

    public IEnumerator<TypedItem<T>> GetEnumerator()
    {
        return new TypedEnumerator<T>(m_wrappee);
    }
    #endregion


    #region IList members

    object IList.this[int index]
    {
        get
        {
            return this[index];
        }
        set
        {
            this[index] = (TypedItem<T>)value;
        }
    }

    void IList.Insert(int index, object value)
    {
        Insert(index, (TypedItem<T>)value);
    }

    void IList.Remove(object value)
    {
        Remove((TypedItem<T>)value);
    }

    /// <summary>
    /// A null value falls through to the null guard and returns false. A non-null value of another
    /// type throws InvalidCastException instead of returning false.
    /// </summary>
    bool IList.Contains(object value)
    {
        return Contains((TypedItem<T>)value);
    }

    int IList.IndexOf(object value)
    {
        return IndexOf((TypedItem<T>)value);
    }

    int IList.Add(object value)
    {
        return Append((TypedItem<T>)value);
    }

    bool IList.IsFixedSize
    {
        get
        {
            return m_wrappee.IsFixedSize;
        }
    }
    #endregion

    #region ICollection Members

    public bool IsSynchronized
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Only a TypedItem&lt;T&gt;[] passes the cast; any other Array throws before copying.
    /// </summary>
    void ICollection.CopyTo(Array array, int index)
    {
        CopyTo((TypedItem<T>[])array, index);
    }
    object ICollection.SyncRoot
    {
        get
        {                
            // No lock object is offered, matching IsSynchronized returning false.
            return null;
        }
    }
    #endregion
    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion
}
/// <summary>
/// Supplies the typed Current on top of EnumeratorBase, which walks the list it was given.
/// </summary>
class TypedEnumerator<T> : EnumeratorBase, IEnumerator<TypedItem<T>>
{
    public TypedEnumerator(ISortableList list)
        : base(list)
    {
    }

    public TypedItem<T> Current
    {
        // Casts whatever EnumeratorBase reports as current, so a non-TypedItem<T> entry throws
        // here.
        get { return (TypedItem<T>)this.GetCurrentItem(); }
    }
}
