/*
 * Holds string-keyed values: under AddEntry and MergeFrom the first value stored for a key wins,
 * while the indexer setter overwrites.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class PropertyDictionary
{
	private Dictionary<string, object> entries = new Dictionary<string, object>();

	public Dictionary<string, object> Entries()
	{
		return entries;
	}

	public void AddEntry(string key, object value)
	{
		// A FontResolver2 value gets the marker string appended to its key unless the key already
		// contains it. An empty key therefore becomes the bare marker and is dropped by the next
		// check.
		if (value is FontResolver2 && key.IndexOf(PdfNamedAction.b("@00D", 9)) < 0)
		{
			key += PdfNamedAction.b("@00D", 9);
		}
		if (string.Equals(key, PdfNamedAction.b("@00D", 9)))
		{
			return;
		}
		if (entries.ContainsKey(key))
		{
			return;
		}
		entries.Add(key, value);
	}

	public void Remove(string key)
	{
		entries.Remove(key);
	}

	public void MergeFrom(PropertyDictionary other)
	{
		foreach (KeyValuePair<string, object> item in other.Entries())
		{
			string text = item.Key;
			object value = item.Value;
			// This one key is never copied across, and keys that are already present keep their
			// own value.
			if (string.Equals(text, PdfNamedAction.b("?&&A", 10)))
			{
				continue;
			}
			if (!entries.ContainsKey(text))
			{
				entries.Add(text, value);
			}
		}
	}

	public bool Contains(string key)
	{
		return entries.ContainsKey(key);
	}

	public object this[string key]
	{
		get
		{
			if (key == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("NSSSPWOaVTSaQ_", 2));
			}
			if (entries.ContainsKey(key))
			{
				return entries[key];
			}
			// A missing key reads as null instead of throwing.
			return null;
		}
		set
		{
			if (key == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("nkkkbgaKfnmKoe", 5));
			}
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("nkkkbgaKfnmKoe", 5));
			}
			entries[key] = value;
		}
	}
}
