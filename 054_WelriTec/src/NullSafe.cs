using System.Collections;
internal class NullSafe {
    // Fields
    private static readonly object marker;
    private NullSafe() {
    }
    // Methods
    public static IDictionaryView Wrap(IDictionary dictionary) {
        return new DictionaryAdapter(dictionary);
    }
    internal static object ValueOrMarker(object value) {
        if (value != null) {
            return value;
        }
        return NullSafe.marker;
    }
    static NullSafe() {
        NullSafe.marker = new object();
    }
}
