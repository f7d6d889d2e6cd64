/// <summary>
/// Stores DocumentPart3 items keyed by their dhb() string in a table from
/// CollectionFactory.CreateCaseInsensitiveTable, with lookup by name, a count and enumeration.
/// </summary>
internal class NamedItemCollection : System.Collections.IEnumerable {
    private readonly System.Collections.IDictionary items;

    public NamedItemCollection() {
        items = CollectionFactory.CreateCaseInsensitiveTable();
    }

    public int Count {
        get {
            return items.Count;
        }
    }

    public void Add(DocumentPart3 part) {
        items.Add((object)part.dhb(), (object)part);
    }

    public DocumentPart3 this[string name] {
        get {
            return (DocumentPart3)items[(object)name];
        }
    }

    public System.Collections.IEnumerator GetEnumerator() {
        // Enumerates the table's values, so callers get the parts and not their keys.
        return items.Values.GetEnumerator();
    }
}
