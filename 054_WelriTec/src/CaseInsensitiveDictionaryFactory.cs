/*
 * Hands out a Hashtable that compares keys without regard to case, typed as IDictionary; the
 * private constructor prevents instantiation.
 */
using System.Collections;
using System.Collections.Specialized;

internal class CaseInsensitiveDictionaryFactory {
	private CaseInsensitiveDictionaryFactory() {
	}

	public static IDictionary CreateCaseInsensitiveDictionary() {
		return CollectionsUtil.CreateCaseInsensitiveHashtable();
	}
}
