/*
 * Stores parameter values by string key, and the first value added for a key wins. Add and Merge
 * skip keys already present and the key ArgumentNames.VAlue, while the indexer setter overwrites
 * existing entries.
 */
using System;
using System.Collections.Generic;

internal class ParameterMap
{
	public Dictionary<string, object> Entries
	{
		get
		{
			return this.entries;
		}
	}

	/// <summary>
	/// A NamedValue whose key lacks PartChecker.PROPERTY_PREFIX gets the prefix appended before the
	/// VAlue check, so such a value is stored under the suffixed key.
	/// </summary>
	public void Add(string key, object value)
	{
		if (value is NamedValue && key.IndexOf(PartChecker.PROPERTY_PREFIX) < 0)
		{
			key += PartChecker.PROPERTY_PREFIX;
		}
		if (string.Equals(key, ArgumentNames.VAlue))
		{
			return;
		}
		if (!this.entries.ContainsKey(key))
		{
			this.entries.Add(key, value);
		}
	}

	public void Remove(string key)
	{
		this.entries.Remove(key);
	}

	/// <summary>
	/// Copies other's entries without applying the prefix rule from Add.
	/// </summary>
	public void Merge(ParameterMap other)
	{
		IEnumerator<KeyValuePair<string, object>> enumerator = other.Entries.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, object> keyValuePair = enumerator.Current;
				string key = keyValuePair.Key;
				object value = keyValuePair.Value;
				if (!string.Equals(key, ArgumentNames.VAlue) && !this.entries.ContainsKey(key))
				{
					this.entries.Add(key, value);
				}
			}
		}
		finally
		{
			enumerator.Dispose();
		}
	}

	public bool ContainsKey(string key)
	{
		return this.entries.ContainsKey(key);
	}

	/// <summary>
	/// Reading a missing key returns null instead of throwing, and the setter rejects null values.
	/// </summary>
	public object this[string key]
	{
		get
		{
			if (key == null)
			{
				throw new ArgumentNullException(ArgumentNames.S);
			}
			if (this.entries.ContainsKey(key))
			{
				return this.entries[key];
			}
			return null;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(ArgumentNames.Value);
			}
			if (key == null)
			{
				throw new ArgumentNullException(ArgumentNames.S);
			}
			this.entries[key] = value;
		}
	}

	private Dictionary<string, object> entries = new Dictionary<string, object>();
}
