/*
 * A typed list of ResourceEntry objects built on CollectionBase: every add, insert, lookup and
 * removal goes through the base List, and the casts back to ResourceEntry happen only on the way
 * out, in the indexer and the enumerator. The nested enumerator wraps the base enumerator and
 * hands out the current item typed, both as CurrentAttachment and through IEnumerator.Current.
 */
using System;

/// <summary>
/// Collection of attachment entries.
/// </summary>
internal class AttachmentCollection2 : System.Collections.CollectionBase
{
    #region Constructors
    public AttachmentCollection2()
    {
    }
    /// <summary>
    /// Copies the array's entries in order; a null array makes the foreach in AddRange throw.
    /// </summary>
    public AttachmentCollection2(ResourceEntry[] values)
    {
        this.AddRange(values);
    }
    public AttachmentCollection2(AttachmentCollection2 values)
    {
        this.AddRange(values);
    }
    #endregion
    #region Methods

    public virtual void AddRange(ResourceEntry[] value)
    {
        foreach (ResourceEntry attachment in value)
        {
            this.List.Add(attachment);
        }
    }

    /// <summary>
    /// Appends the other collection's entries in their order, reading each through
    /// CurrentAttachment so no cast is needed here.
    /// </summary>
    public virtual void AddRange(AttachmentCollection2 value)
    {
        AttachmentEnumerator enumerator = value.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ResourceEntry attachment = enumerator.CurrentAttachment;
            this.List.Add(attachment);
        }
    }

    public virtual void Add(ResourceEntry obj)
    {
        this.List.Add(obj);
    }

    public virtual bool Contains(ResourceEntry obj)
    {
        return List.Contains(obj);
    }

    public virtual int IndexOf(ResourceEntry obj)
    {
        return List.IndexOf(obj);
    }

    public virtual void Insert(int index, ResourceEntry value)
    {
        List.Insert(index, value);
    }

    public virtual ResourceEntry this[int index]
    {
        get { return (ResourceEntry)List[index]; }
        set { List[index] = value; }
    }

    public virtual void Remove(ResourceEntry value)
    {
        List.Remove(value);
    }

    /// <summary>
    /// Hides CollectionBase.GetEnumerator with a typed one: foreach over a variable of this type
    /// picks this method, while code holding the collection as IEnumerable still gets the base
    /// enumerator.
    /// </summary>
    public new virtual AttachmentEnumerator GetEnumerator()
    {
        return new AttachmentEnumerator(this);
    }

    #endregion

    internal class AttachmentEnumerator : System.Collections.IEnumerator
    {
        private System.Collections.IEnumerator e;
        /// <summary>
        /// The cast to CollectionBase calls the base GetEnumerator instead of the hiding one, which
        /// would construct another AttachmentEnumerator and recurse without end.
        /// </summary>
        internal AttachmentEnumerator(AttachmentCollection2 mappings)
        {
            e = ((System.Collections.CollectionBase)mappings).GetEnumerator();
        }
        public ResourceEntry CurrentAttachment
        {
            get
            {
                return ((ResourceEntry)e.Current);
            }
        }
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return ((ResourceEntry)e.Current);
            }
        }
        /// <summary>
        /// MoveNext and Reset delegate straight to the base enumerator, so its rules for a list
        /// changed during enumeration apply unchanged.
        /// </summary>
        public bool MoveNext()
        {
            return e.MoveNext();
        }
        public void Reset()
        {
            e.Reset();
        }
    }
}
