/*
 * Builds lookup tables from a flat array of alternating keys and values, optionally filling a
 * value-to-key table and lower-casing string keys, then reads them back with fallbacks.
 */
using System;
using System.Collections;

internal class DictionaryUtil
{
	private DictionaryUtil()
	{
	}

	public static void FillDictionaries(object[] pairs, IDictionary forward, IDictionary reverse)
	{
		Fill(pairs, forward, reverse, false);
	}

	public static void FillDictionariesIgnoreCase(object[] pairs, IDictionary forward, IDictionary reverse)
	{
		Fill(pairs, forward, reverse, true);
	}

	private static void Fill(object[] pairs, IDictionary forward, IDictionary reverse, bool ignoreCase)
	{
		// Integer division pairs elements two by two; with five elements, count is 2 and the last
		// element is ignored.
		int count = pairs.Length / 2;
		for (int i = 0; i < count; i++)
		{
			object key = pairs[i * 2];
			if (ignoreCase && key is string)
			{
				key = ((string)key).ToLower();
			}
			forward.Add(key, pairs[i * 2 + 1]);
			if (reverse != null)
			{
				// The reverse entry keeps the key as given, before any lower-casing.
				reverse.Add(pairs[i * 2 + 1], pairs[i * 2]);
			}
		}
	}

	public static object LookupOrDefault(IDictionary dictionary, object key, object defaultValue)
	{
		object result = null;
		if (key != null)
		{
			result = dictionary[key];
			// A stored null value counts as missing and falls through to the default.
			if (result != null)
			{
				return result;
			}
		}
		if (defaultValue != null)
		{
			return defaultValue;
		}
		throw new InvalidOperationException(string.Format("No value found for key {0}.", key));
	}

	public static object LookupIgnoreCase(IDictionary dictionary, string key, object defaultValue)
	{
		return LookupOrDefault(dictionary, (object)key.ToLower(), defaultValue);
	}

	public static object GetValueOrNull(IDictionary dictionary, object key)
	{
		// With a null default, a missing or null key reaches the throw instead of returning null.
		return LookupOrDefault(dictionary, key, null);
	}

	public static object GetValue(IDictionary dictionary, object key)
	{
		if (key == null)
		{
			return null;
		}
		return dictionary[key];
	}
}
