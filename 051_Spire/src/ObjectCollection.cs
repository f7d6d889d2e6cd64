/*
 * Thin wrapper over an ArrayList of StringEntry items, adding positional insert, removal by value
 * or position, and first or last access. GetFirst and GetLast index directly and so need a
 * non-empty list.
 */
using System.Collections;

internal class ObjectCollection : IEnumerable {
    private ArrayList items = new ArrayList();
    public ObjectCollection() {
    }
    public IEnumerator GetEnumerator() => items.GetEnumerator();
    public int Add(StringEntry entry) => items.Add(entry);
    public void RemoveAt(int index) {
        items.RemoveAt(index);
    }
    public StringEntry GetFirst() {
        return this[0];
    }
    public int IndexOf(StringEntry entry) => items.IndexOf(entry);
    public void Insert(int index, StringEntry entry) {
        items.Insert(index, entry);
    }
    public StringEntry GetLast() {
        return this[items.Count - 1];
    }
    /// <summary>
    /// Returns the position the entry held before removal. If the entry is absent, it returns -1
    /// and removes nothing.
    /// </summary>
    public int Remove(StringEntry entry) {
        int result = IndexOf(entry);
        items.Remove(entry);
        return result;
    }
    public StringEntry this[int index] {
        get => items[index] as StringEntry;
        set {
            items[index] = value;
        }
    }
    public int Count => items.Count;
}
