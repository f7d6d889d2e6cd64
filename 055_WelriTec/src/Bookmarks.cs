/*
 * Keeps a document's bookmarks in a list and indexes them three ways: by each bookmark's own name,
 * by its reference names, and by the order in which names were passed to Add. Every insertion goes
 * through Add(Bookmark), which either merges into the existing bookmark of the same name or stores
 * a clone, then records the name and maps any reference names not yet seen to the same index.
 * Add(string) and GetName turn names into indexes and back. AddSortBookmarks rebuilds the whole
 * collection in sorted-name order by calling init and then repeating Add, so the four containers
 * are always reset together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;

/// <summary>
/// Collection of the bookmarks of a document, reachable by name or by index.
/// </summary>
internal class Bookmarks : OwnerHolder, IEnumerable
{
    // Fields
    private List<Bookmark> list = new List<Bookmark>();
    /// <summary>
    /// Maps a bookmark's own name to its position in list; the names are unique, because Add only
    /// appends a bookmark whose name is not already a key.
    /// </summary>
    private Dictionary<string, int> _bookmarkNavDictionary = new Dictionary<string, int>();
    /// <summary>
    /// Receives every name passed to Add(Bookmark), duplicates and empty names included, so its
    /// indexes follow call order rather than list positions: adding "A", "B", "A" gives three names
    /// but two bookmarks. It is created only in init, which is why the constructor must call init.
    /// </summary>
    private List<string> _names;
    /// <summary>
    /// Maps a reference name to the index of the first bookmark that carried it; later bookmarks
    /// with the same reference name do not overwrite it.
    /// </summary>
    private Dictionary<string, int> sortDictionary = new Dictionary<string, int>();

    // Methods
    public Bookmarks(Document owner) : base(owner)
    {
        // Replaces the field initializers and creates _names, which has no initializer.
        this.init();
    }

    /// <summary>
    /// Indicates whether a bookmark with the specified name exists in the document.
    /// </summary>
    /// <param name="name">A name of the bookmark.</param>
    /// <returns><b>True</b> if a bookmark with the specified name exists in Document; otherwise, 
    /// <b>False</b>.</returns>
    public bool Contains(string name)
    {
        return this._bookmarkNavDictionary.ContainsKey(name);
    }

    /// <summary>
    /// Returns the list index the bookmark ends up at. A bookmark with an empty name is not stored,
    /// yet its name is still recorded and 0 is returned.
    /// </summary>
    internal int Add(Bookmark book)
    {
        int index = 0;
        if (this.Contains(book.Name))
        {
            index = this._bookmarkNavDictionary[book.Name];
            // Merges the incoming bookmark into the stored one, so the list never holds two
            // bookmarks with the same name.
            this.list[index].Merge(book);
        }
        else if (!string.IsNullOrEmpty(book.Name))
        {
            // Stores a clone rather than the caller's instance, so later changes to the argument
            // do not reach this collection.
            Bookmark clone = book.Clone();
            this.list.Add(clone);
            index = this.list.IndexOf(clone);
            this._bookmarkNavDictionary[book.Name] = index;
        }
        this._names.Add(book.Name);
        foreach (string str in book.ReferenceNames)
        {
            if (!this.sortDictionary.ContainsKey(str))
            {
                this.sortDictionary[str] = index;
            }
        }
        return index;
    }

    /// <summary>
    /// Resolves a name to an index, checking own names first and reference names second, and
    /// creates and adds a new bookmark only when neither matches.
    /// </summary>
    internal int Add(string name)
    {
        if (this.Contains(name))
        {
            return this._bookmarkNavDictionary[name];
        }
        else if (this.sortDictionary.ContainsKey(name))
        {
            return this.sortDictionary[name];
        }
        else
        {
            return this.Add(new Bookmark(this.Document, name));
        }
    }

    internal string GetName(int index)
    {
        if (this.list.Count == 0)
        {
            // On an empty collection, adds a bookmark with a fixed name before the lookup.
            this.Add(new Bookmark(this.Document, WelriTec.BookmarkStart.b("", 14)));
        }
        // An out-of-range index falls back to 0 instead of throwing. It is checked against _names,
        // not list, whose counts can differ.
        if (index < 0 || index >= this._names.Count)
        {
            index = 0;
        }
        return this._names[index];
    }

    /// <summary>
    /// Routes each bookmark through Add, so a bookmark whose name already exists here is merged
    /// rather than duplicated.
    /// </summary>
    internal void AddRange(Bookmarks col)
    {
        IEnumerator enumerator = col.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Bookmark current = (Bookmark)enumerator.Current;
                this.Add(current);
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    /// <summary>
    /// Only the keys of nameBookmarks are read. For example, with keys b, a, c, where a resolves to
    /// index 1, b to index 0 and c to nothing, the result is old[1], old[0], then a new bookmark
    /// named c. AddIndexes must run before AddNames, because it clears all state through init.
    /// </summary>
    internal void AddSortBookmarks(Dictionary<string, int> nameBookmarks)
    {
        List<string> names = new List<string>();
        List<int> list2 = new List<int>();
        this.GetSortReferences(nameBookmarks, names, list2);
        this.AddIndexes(list2);
        this.AddNames(names);
    }

    internal Bookmarks Clone()
    {
        // The copy has no owning document. Because it starts empty, each bookmark in this
        // collection is cloned into it.
        Bookmarks bookmarks = new Bookmarks(null);
        bookmarks.AddRange(this);
        return bookmarks;
    }

    private void AddIndexes(List<int> sortedIndexes)
    {
        // Holds on to the old list before init replaces it, so the sorted indexes still point into
        // the previous contents.
        List<Bookmark> collection = this.list;
        this.init();
        foreach (int j in sortedIndexes)
        {
            this.Add(collection[j]);
        }
    }

    private void AddNames(List<string> sortedNames)
    {
        foreach (string str in sortedNames)
        {
            this.Add(new Bookmark(this.Document, str));
        }
    }

    /// <summary>
    /// Gets the enumerator.
    /// </summary>
    /// <returns>returns the enumerator.</returns>
    public IEnumerator GetEnumerator()
    {
        return this.list.GetEnumerator();
    }

    /// <summary>
    /// Sorts the names with the default string comparer. Each name that resolves to an index not
    /// yet taken goes to indexes; names that resolve to nothing, or to an index already taken, go
    /// to names, to be added later as new bookmarks.
    /// </summary>
    private void GetSortReferences(Dictionary<string, int> nameBook, List<string> names, List<int> indexes)
    {
        List<string> list = new List<string>();
        foreach (string str in nameBook.Keys)
        {
            list.Add(str);
        }
        list.Sort();
        foreach (string str in list)
        {
            int index;
            if (this._bookmarkNavDictionary.ContainsKey(str))
            {
                index = this._bookmarkNavDictionary[str];
            }
            else if (this.sortDictionary.ContainsKey(str))
            {
                index = this.sortDictionary[str];
            }
            else
            {
                // int.MinValue marks an unresolved name; it cannot be a real list index.
                index = int.MinValue;
            }
            if (index == int.MinValue || indexes.Contains(index))
            {
                names.Add(str);
                continue;
            }
            indexes.Add(index);
        }
    }

    private void init()
    {
        this.list = new List<Bookmark>();
        this._names = new List<string>();
        this._bookmarkNavDictionary = new Dictionary<string, int>();
        this.sortDictionary = new Dictionary<string, int>();
    }

    // Properties
    /// <summary>
    /// Gets the number of the elements actually contained in Bookmarks.
    /// </summary>
    /// <value>The count.</value>
    public int Count
    {
        get
        {
            // Counts the stored bookmarks, not the recorded names in _names.
            return this.list.Count;
        }
    }

    /// <summary>
    /// Returns bookmark with the specified name from the collection.
    /// </summary>
    /// <value>The <see cref="Bookmark"/>.</value>
    public Bookmark this[string name]
    {
        get
        {
            // Only a bookmark's own name is matched here, not its reference names, and an unknown
            // name returns null.
            if (this._bookmarkNavDictionary.ContainsKey(name))
            {
                return this[this._bookmarkNavDictionary[name]];
            }
            return null;
        }
    }

    /// <summary>
    /// Returns bookmark at a certain index from the collection.
    /// </summary>
    /// <value>The <see cref="Bookmark"/>.</value>
    public Bookmark this[int index]
    {
        get
        {
            // An index outside 0 to Count-1 makes List<T> throw ArgumentOutOfRangeException.
            return this.list[index];
        }
    }
}
