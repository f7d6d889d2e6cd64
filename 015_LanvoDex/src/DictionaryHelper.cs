/*
 * Fills dictionaries from a flat key/value array and looks values up. The lookup helpers differ in
 * how they treat null keys, missing entries and letter case. Keys lowercased by
 * PopulateLowerCaseKeys pair with GetValueIgnoreCase, which lowercases the key it looks up.
 */
using System;
using System.Collections;

internal class DictionaryHelper
{
    private DictionaryHelper()
    {
    }

    public static void PopulateDictionaries(object[] pairs, IDictionary forward, IDictionary reverse)
    {
        Populate(pairs, forward, reverse, lowerCaseKeys: false);
    }

    public static void PopulateLowerCaseKeys(object[] pairs, IDictionary forward, IDictionary reverse)
    {
        Populate(pairs, forward, reverse, lowerCaseKeys: true);
    }

    private static void Populate(object[] pairs, IDictionary forward, IDictionary reverse, bool lowerCaseKeys)
    {
        // Elements alternate key, value, so an odd trailing element is ignored; a length of 5
        // gives 2 pairs. IDictionary.Add throws if a key repeats in either map.
        int count = pairs.Length / 2;
        for (int i = 0; i < count; i++)
        {
            object key = pairs[i * 2];
            if (lowerCaseKeys && key is string)
            {
                key = ((string)key).ToLower();
            }

            forward.Add(key, pairs[i * 2 + 1]);
            if (reverse != null)
            {
                // The reverse map goes from the value back to the key as given, not to the
                // lowercased key.
                reverse.Add(pairs[i * 2 + 1], pairs[i * 2]);
            }
        }
    }

    public static object GetValueOrDefault(IDictionary dictionary, object key, object defaultValue)
    {
        if (key != null)
        {
            // The non-generic indexer yields null for an absent key, so a missing entry and a
            // stored null both fall through to defaultValue.
            object obj = dictionary[key];
            if (obj != null)
            {
                return obj;
            }
        }

        if (defaultValue == null)
        {
            int num = 12;
            // With no usable default, a missing key is an error. GetValue relies on this by
            // passing null as the default.
            throw new InvalidOperationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", num), key));
        }

        return defaultValue;
    }

    public static object GetValueIgnoreCase(IDictionary dictionary, string key, object defaultValue)
    {
        return GetValueOrDefault(dictionary, (object)key.ToLower(), defaultValue);
    }

    public static object GetValue(IDictionary dictionary, object key)
    {
        return GetValueOrDefault(dictionary, key, null);
    }

    public static object GetValueOrNull(IDictionary dictionary, object key)
    {
        if (key != null)
        {
            // Guards against a null key, which the IDictionary indexer would reject with an
            // exception.
            return dictionary[key];
        }

        return null;
    }
}
