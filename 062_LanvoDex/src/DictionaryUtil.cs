/*
 * Builds lookup tables from flat key/value arrays, with an optional reverse table, and reads them
 * back with a null value treated as missing.
 */
using LanvoDex.Actions;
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

	public static void FillLowercaseDictionaries(object[] pairs, IDictionary forward, IDictionary reverse)
	{
		Fill(pairs, forward, reverse, true);
	}

	private static void Fill(object[] pairs, IDictionary forward, IDictionary reverse, bool lowercaseKeys)
	{
		// Pairs alternate key then value, and an odd trailing element is skipped; Add throws on a
		// duplicate key in the standard dictionary types.
		int count = pairs.Length / 2;
		for (int i = 0; i < count; i++)
		{
			object key = pairs[i * 2];
			if (lowercaseKeys && key is string)
			{
				key = ((string)key).ToLower();
			}
			forward.Add(key, pairs[i * 2 + 1]);
			if (reverse != null)
			{
				// The reverse table maps each value to the key as given, not to the lowercased
				// key.
				reverse.Add(pairs[i * 2 + 1], pairs[i * 2]);
			}
		}
	}

	public static object GetValueOrDefault(IDictionary dictionary, object key, object defaultValue)
	{
		if (key != null)
		{
			object value = dictionary[key];
			if (value != null)
			{
				return value;
			}
		}
		// A null default means the value is required, so a missing entry or a null key throws,
		// with the key in the message.
		if (defaultValue == null)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.DecryptString("맆龾", 13), key));
		}
		return defaultValue;
	}

	public static object GetValueOrDefault(IDictionary dictionary, string key, object defaultValue)
	{
		return GetValueOrDefault(dictionary, (object)key.ToLower(), defaultValue);
	}

	public static object GetValue2(IDictionary dictionary, object key)
	{
		return GetValueOrDefault(dictionary, key, null);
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
