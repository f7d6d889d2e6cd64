/// <summary>
/// Maps null to one shared sentinel object so null can serve as a key, and wraps dictionaries as
/// IFilterList.
/// </summary>
internal class KeyHelper {
	private static readonly object nullKey;
	private KeyHelper() {
	}
	public static IFilterList Wrap(System.Collections.IDictionary A_0) {
		return new DictionaryAdapter(A_0);
	}
	internal static object KeyOrSentinel(object A_0) {
		if (A_0 != null) {
			return A_0;
		}
		return nullKey;
	}
	static KeyHelper() {
		nullKey = new object();
	}
}
