/// <summary>
/// Stores Margins2 items in a hashtable keyed by their Left value and resolves a key through
/// fallbacks. It tries an exact hit first, then candidate keys added by a chain of ITableVisitor
/// objects, then the default item or the item under key 32, and otherwise throws.
/// </summary>
internal class ItemRegistry2 {
    private readonly System.Collections.ArrayList visitors;
    private Margins2 defaultItem;
    private readonly System.Collections.Hashtable items = new System.Collections.Hashtable();
    public ItemRegistry2(bool useFallback) {
        visitors = new System.Collections.ArrayList();
        // Visitors run in the order added here: CmapRecord always runs, FallbackCodec only when
        // useFallback is set, and SymbolEncodingMap only on Unix.
        visitors.Add(new CmapRecord());
        if (useFallback) {
            visitors.Add(new FallbackCodec());
        }
        if (EnvironmentHelper.IsUnix) {
            visitors.Add(new SymbolEncodingMap());
        }
    }
    public Margins2 this[int key] {
        get {
            Margins2 item = (Margins2)items[key];
            if (item != null) {
                return item;
            }
            // The list starts with the key itself, so that first candidate misses again before the
            // visitors' additions are tried in order.
            foreach (int candidate in ExpandKeys(key)) {
                Margins2 found = (Margins2)items[candidate];
                if (found != null) {
                    return found;
                }
            }
            return null;
        }
        set { items[key] = value; }
    }
    public int Count { get { return items.Count; } }
    public Margins2 DefaultItem {
        get { return defaultItem; }
        set { defaultItem = value; }
    }
    public System.Collections.ICollection Values { get { return items.Values; } }
    private System.Collections.ArrayList ExpandKeys(int key) {
        System.Collections.ArrayList keys = new System.Collections.ArrayList();
        keys.Add(key);
        foreach (ITableVisitor visitor in visitors)
            visitor.__n5feceb66ffc86f38d952786c(keys);
        return keys;
    }
    public void Register(Margins2 item) { items[item.Left] = item; }
    public Margins2 Lookup(int key) {
        Margins2 item = this[key];
        if (item != null)
            return item;
        return ResolveDefault();
    }
    public Margins2 FindByKey(int key) {
        // Scans by Top rather than by the Left key. Hashtable enumeration order is not defined, so
        // when several items match, which one is returned is not fixed.
        foreach (Margins2 item in items.Values) {
            if (item.Top == key) {
                return item;
            }
        }
        return ResolveDefault();
    }
    private Margins2 ResolveDefault() {
        int messageId = 8;
        Margins2 item = defaultItem;
        if (item != null)
            return item;
        item = this[32];
        if (item != null)
            return item;
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
    }
}
