/// <summary>
/// A list of strings that passes all of its storage operations to a private ItemStore created in
/// the constructor, so the store is the list's only state. The untyped IList members cast each
/// object argument to string and call the string-typed public methods, which then call the store. A
/// non-string argument therefore fails with InvalidCastException at the cast, while null passes
/// through as a null string. The list reports itself as neither fixed-size, read-only nor
/// synchronized, and it returns the store's SyncRoot to callers that lock from outside.
/// </summary>
[System.Reflection.DefaultMemberAttribute("Item")]
internal class StringList : System.Collections.IList
{
    /// <summary>
    /// Holds every entry; it is assigned once in the constructor and nothing in this class
    /// reassigns it.
    /// </summary>
    ItemStore items;
    public int ᜃ(string A_0)
    {
        return this.items.Add(A_0);
    }
    /// <summary>
    /// A null array is rejected here with ArgumentNullException before the store is called, so the
    /// store's bulk add never receives null from this method.
    /// </summary>
    public void ᜀ(string[] A_0)
    {
        int stringId = 10;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", stringId));
        }
        this.items.ᜀ(A_0);
    }
    public void Clear()
    {
        this.items.Clear();
    }
    public bool ᜀ(string A_0)
    {
        return this.items.Contains(A_0);
    }
    public void ᜀ(string[] A_0, int A_1)
    {
        this.items.CopyTo(A_0, A_1);
    }
    /// <summary>
    /// Returns a typed enumerator built over this list, while the untyped GetEnumerator below
    /// returns the store's enumerator instead.
    /// </summary>
    public StringListEnumerator ᜀ()
    {
        return new StringListEnumerator(this);
    }
    public int ᜁ(string A_0)
    {
        return this.items.IndexOf(A_0);
    }
    public void ᜁ(int A_0, string A_1)
    {
        this.items.Insert(A_0, A_1);
    }
    public void ᜂ(string A_0)
    {
        this.items.Remove(A_0);
    }
    public void RemoveAt(int A_0)
    {
        this.items.RemoveAt(A_0);
    }
    /// <summary>
    /// The untyped destination array and index go straight to the store; this method checks neither
    /// of them.
    /// </summary>
    void System.Collections.ICollection.CopyTo(System.Array A_0, int A_1)
    {
        this.items.CopyTo(A_0, A_1);
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.items.GetEnumerator();
    }
    int System.Collections.IList.Add(object A_0)
    {
        return this.ᜃ((string)A_0);
    }
    bool System.Collections.IList.Contains(object A_0)
    {
        return this.ᜀ((string)A_0);
    }
    int System.Collections.IList.IndexOf(object A_0)
    {
        return this.ᜁ((string)A_0);
    }
    void System.Collections.IList.Insert(int A_0, object A_1)
    {
        this.ᜁ(A_0, (string)A_1);
    }
    void System.Collections.IList.Remove(object A_0)
    {
        this.ᜂ((string)A_0);
    }
    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool ᜅ()
    {
        return false;
    }
    public bool IsSynchronized
    {
        get
        {
            return false;
        }
    }
    /// <summary>
    /// The store's value is cast to string, so a non-string entry at that index throws
    /// InvalidCastException here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string ᜂ(int A_0)
    {
        return (string)this.items.ᜀ(A_0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void ᜀ(int A_0, string A_1)
    {
        this.items.ᜀ(A_0, A_1);
    }
    public object SyncRoot
    {
        get
        {
            return this.items.SyncRoot;
        }
    }
    bool System.Collections.IList.IsFixedSize
    {
        get
        {
            return false;
        }
    }
    bool System.Collections.IList.IsReadOnly
    {
        get
        {
            return false;
        }
    }
    /// <summary>
    /// Both accessors go through the typed indexer methods; the setter's cast rejects a non-string
    /// value before anything reaches the store.
    /// </summary>
    object System.Collections.IList.this[int A_0]
    {
        get
        {
            return this.ᜂ(A_0);
        }
        set
        {
            this.ᜀ(A_0, (string)value);
        }
    }
    public StringList()
    {
        this.items = new ItemStore();
    }
}
