/*
 * Wraps a string-keyed dictionary with Add rules that never replace an entry. Add appends the
 * string from DecodeString at index 12 to keys of ReferenceValue values that lack it, drops a key
 * equal to that string and ignores duplicates. CopyFrom merges another bag and skips one key. The
 * indexer instead overwrites entries, returns null for an absent key and rejects null keys and
 * values.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class PropertyBag
{
	#region Properties

	/// <summary>
	/// Returns the dictionary itself, so changes made by callers affect this bag.
	/// </summary>
	public Dictionary<String, Object> Entries()
	{
		return this.entries;
	}

	#endregion

	#region Methods

	public void Add(String key, Object value)
	{
		int stringIndex = 12;

		if (value is ReferenceValue && key.IndexOf(PdfNamedAction.DecodeString("", stringIndex)) < 0)
		{
			key += PdfNamedAction.DecodeString("", stringIndex);
		}
		// This check runs after the suffix step, so a key equal to that string is never stored.
		if (String.Equals(key, PdfNamedAction.DecodeString("", stringIndex)))
		{
			return;
		}
		if (this.entries.ContainsKey(key))
		{
			return;
		}
		this.entries.Add(key, value);
	}

	public void Remove(String key)
	{
		entries.Remove(key);
	}

	public void CopyFrom(PropertyBag source)
	{
		foreach (KeyValuePair<String, Object> current in source.Entries())
		{
			String key = current.Key;
			Object value = current.Value;
			// Keys already present here keep their own values over those in the source.
			if (!string.Equals(key, PdfNamedAction.DecodeString("", 7)))
			{
				if (!this.entries.ContainsKey(key))
				{
					this.entries.Add(key, value);
				}
			}
		}
	}

	public bool ContainsKey(String key)
	{
		return this.entries.ContainsKey(key);
	}

	#endregion

	#region Fields

	private Dictionary<String, Object> entries = new Dictionary<String, Object>();

	#endregion

	public object this[String key]
	{
		get
		{
			int stringIndex = 12;

			object result;

			if (key == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", stringIndex));
			}

			// A null result can't tell an absent key from a null value stored through Add.
			if (this.entries.ContainsKey(key))
			{
				result = this.entries[key];
			}
			else
			{
				result = null;
			}

			return result;
		}
		set
		{
			int stringIndex = 12;

			if (key == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", stringIndex));
			}

			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", stringIndex));
			}

			this.entries[key] = value;
		}
	}
}
