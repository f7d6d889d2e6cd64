/*
 * NormalizeKey swaps null for one private sentinel object made in the static constructor, so null
 * can act as a key, and WrapDictionary exposes a dictionary through an adapter.
 */
using System.Collections;
using System.Collections.Generic;

internal class CollectionKeys
{
    private static readonly object NullKey;

    private CollectionKeys()
    {
    }

    public static IItemSet WrapDictionary(IDictionary dictionary)
    {
        return new DictionaryAdapter(dictionary);
    }

    internal static object NormalizeKey(object key)
    {
        if (key != null)
        {
            return key;
        }

        return NullKey;
    }

    static CollectionKeys()
    {
        NullKey = new object();
    }
}
