/*
 * Wraps a string-to-string dictionary in which the empty-string key acts as a default entry.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class StringMap
{
	private Dictionary<string, string> entries = new Dictionary<string, string>();

	public StringMap()
	{
	}

	/// <summary>
	/// Overwrites an existing key instead of throwing, so setting the same key twice keeps the last
	/// value.
	/// </summary>
	public void Set(string key, string value)
	{
		if (entries.ContainsKey(key))
		{
			entries[key] = value;
			return;
		}
		entries.Add(key, value);
	}

	public bool Contains(string key)
	{
		return entries.ContainsKey(key);
	}

	public string this[string key]
	{
		get
		{
			// Throws KeyNotFoundException for a missing key; call Contains first.
			return entries[key];
		}
	}

	[SpecialName]
	public bool HasEmptyKey()
	{
		return entries.ContainsKey(string.Empty);
	}

	[SpecialName]
	public string DefaultValue()
	{
		// Throws when no empty-string key was ever set; check HasEmptyKey first.
		return entries[string.Empty];
	}
}
