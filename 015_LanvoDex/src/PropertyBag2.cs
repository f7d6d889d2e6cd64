/*
 * Stores string values by key. SetValue adds a new key or overwrites an existing one, and the
 * entry under string.Empty serves as the default. The indexer and DefaultValue throw
 * KeyNotFoundException when the key is absent.
 */
using System.Collections.Generic;

internal class PropertyBag2
{
	private Dictionary<string, string> values = new Dictionary<string, string>();

	public void SetValue(string key, string value)
	{
		if (values.ContainsKey(key))
		{
			values[key] = value;
		}
		else
		{
			values.Add(key, value);
		}
	}

	public bool HasKey(string key)
	{
		return values.ContainsKey(key);
	}

	public string this[string key]
	{
		get
		{
			return values[key];
		}
	}

	public bool HasDefault()
	{
		return values.ContainsKey(string.Empty);
	}

	public string DefaultValue()
	{
		return values[string.Empty];
	}
}
