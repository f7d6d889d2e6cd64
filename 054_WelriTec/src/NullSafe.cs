using System.Collections;
internal class NullSafe {
    // Fields
    private static readonly object marker;
    private NullSafe() {
    }
    // Methods
#if NULLSAFE_WRAP_UNUSED // named by nothing; DictionaryAdapter is held nowhere (its repeats ValueHelper.WrapDictionary/NullableWrapper.Wrap, out, name DictionaryWrapper/DictionaryAdapter, also held nowhere)
    public static IDictionaryView Wrap(IDictionary dictionary) {
        return new DictionaryAdapter(dictionary);
    }
#endif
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
