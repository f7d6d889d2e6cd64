/// <summary>
/// Keeps an ordered string list indexed by position, loaded from a reader or seeded with one entry,
/// and written out through the same helper.
/// </summary>
internal class StringTable {
    private const string UnknownName = "Unknown";
    private readonly System.Collections.Specialized.StringCollection strings;
    internal StringTable(DocumentContext4 context, System.IO.BinaryReader reader) {
        strings = new System.Collections.Specialized.StringCollection();
        StringCollectionIO.pyz(reader, context.rbp.oea, strings);
    }
    internal StringTable() {
        int key = 16;
        strings = new System.Collections.Specialized.StringCollection();
        strings.Add(WelriTec.BookmarkStart.b("", key));
    }
    internal int WriteStrings(System.IO.BinaryWriter writer) {
        return StringCollectionIO.pyz(writer, strings);
    }
    internal string GetString(int index) {
        int key = 2;
        // Negative or too-large indexes yield a fallback string instead of throwing.
        if (index >= 0 && index < strings.Count) {
            return strings[index];
        }
        return WelriTec.BookmarkStart.b("", key);
    }
    internal int GetIndex(string value) {
        // Reuses the first match and appends only when the value is absent, so repeated lookups
        // share one index.
        int index = strings.IndexOf(value);
        if (index < 0) {
            index = AddString(value);
        }
        return index;
    }
    /// <summary>
    /// Always appends, even duplicates; the new index is the count minus one.
    /// </summary>
    internal int AddString(string value) {
        strings.Add(value);
        return strings.Count - 1;
    }
}
