using System;
using System.Collections;

/// <summary>
/// Case-insensitive string table that falls back to a parent chain for keys it lacks.
/// </summary>
internal class ScopedDictionary
{
	private ScopedDictionary currentDictionary;

	private Hashtable hashTable;

	public ScopedDictionary() : this(null)
	{
	}

	public ScopedDictionary(ScopedDictionary parentDictionary)
	{
		this.currentDictionary = parentDictionary;
		// InvariantCultureIgnoreCase makes "Key" and "KEY" the same entry here.
		this.hashTable = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
	}

	/// <summary>
	/// Clears only this level. Parent entries stay visible through lookups.
	/// </summary>
	public void Clear()
	{
		this.hashTable.Clear();
	}

	public ScopedDictionary Parent
	{
		get
		{
			return this.currentDictionary;
		}
	}

	public bool ContainsKey(string key)
	{
		if (this.hashTable.Contains(key))
		{
			return true;
		}
		if (this.currentDictionary != null)
		{
			return this.currentDictionary.ContainsKey(key);
		}
		return false;
	}

	/// <summary>
	/// Reads walk up the parents, and writes only touch this level, so a write here shadows a
	/// parent value without changing it.
	/// </summary>
	public object this[string key]
	{
		get
		{
			if (!this.hashTable.Contains(key))
			{
				if (this.currentDictionary != null)
				{
					return this.currentDictionary[key];
				}
				// Returns null when no level has the key, which looks the same as a stored null
				// value.
				return null;
			}
			else
			{
				return this.hashTable[key];
			}
		}
		set
		{
			this.hashTable[key] = value;
		}
	}
}
