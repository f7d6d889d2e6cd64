/// <summary>
/// Holds Element values in the list kept by CollectionBase and offers typed add, insert, search,
/// index, remove and copy operations that pass straight to that list. Items can be copied in from
/// an array or another such collection, and ItemEnumerator walks them in index order, casting each
/// to Element.
/// </summary>
internal class ItemCollection2 : System.Collections.CollectionBase {
    /// <summary>
    /// Sizes the array to Count at call time and copies in index order, so an empty collection
    /// yields a zero-length array.
    /// </summary>
    public Element[] ToArray() {
        Element[] items = new Element[Count];
        for (int i = 0; i < Count; i++) 
            items[i] = this[i];
        return items;
    }
    public ItemCollection2() {
    }
    public ItemCollection2(Element[] items) {
        AddRange(items);
    }
    public ItemCollection2(ItemCollection2 items) {
        AddCollection(items);
    }
    public virtual void AddRange(Element[] items) {
        // A null array makes the foreach throw before anything is added, and duplicates are kept.
        foreach (Element item in items) 
            List.Add(item);
    }
    public virtual void AddCollection(ItemCollection2 items) {
        ItemEnumerator enumerator = items.GetEnumerator();
        while (enumerator.MoveNext()) 
            List.Add(enumerator.CurrentItem);
    }
    public virtual void Add(Element item) {
        List.Add(item);
    }
    public virtual bool Contains(Element item) {
        return List.Contains(item);
    }
    public virtual int IndexOf(Element item) {
        return List.IndexOf(item);
    }
    public virtual void Insert(int index, Element item) {
        List.Insert(index, item);
    }
    public virtual Element this[int index] {
        get {
            return (Element)List[index];
        }
        set {
            List[index] = value;
        }
    }
    public virtual void Remove(Element item) {
        // CollectionBase removes only the first match and throws ArgumentException when the item
        // is not present.
        List.Remove(item);
    }
    public new virtual ItemCollection2.ItemEnumerator GetEnumerator() {
        return new ItemCollection2.ItemEnumerator(this);
    }
    internal class ItemEnumerator : System.Collections.IEnumerator {
        private System.Collections.IEnumerator enumerator;
        internal ItemEnumerator(ItemCollection2 collection) {
            // The cast reaches CollectionBase's own enumerator, because a direct GetEnumerator
            // call would pick the hiding method above and build another ItemEnumerator.
            enumerator = ((System.Collections.IEnumerable)collection).GetEnumerator();
        }
        public Element CurrentItem {
            get {
                return (Element)enumerator.Current;
            }
        }
        object System.Collections.IEnumerator.Current {
            get {
                return (Element)enumerator.Current;
            }
        }
        public bool MoveNext() {
            return enumerator.MoveNext();
        }
        public void Reset() {
            enumerator.Reset();
        }
    }
}
