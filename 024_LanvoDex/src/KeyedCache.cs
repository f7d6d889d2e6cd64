/*
 * Keeps one CacheEntry per string key, built from a string array the first time that key is added.
 * Later adds of the same key are ignored, and GetEntry returns null for an unknown key.
 */
using System.Collections;

class KeyedCache
{
	private Hashtable entries;

	private object syncRoot = new object();

	public KeyedCache()
	{
		entries = new Hashtable();
	}

	public void AddEntry(string key, string[] values)
	{
		if (entries.ContainsKey(key))
		{
			return;
		}
		// The unlocked check is only a fast path. The recheck under the lock stops two racing
		// callers from both adding, since Hashtable.Add throws on a duplicate key.
		lock (syncRoot)
		{
			if (!entries.ContainsKey(key))
			{
				CacheEntry entry = new CacheEntry();
				for (int i = 0; i < values.Length; i++)
				{
					entry.ahpr(i, values[i]);
				}
				entries.Add(key, entry);
			}
		}
	}

	internal CacheEntry GetEntry(string key)
	{
		if (entries.ContainsKey(key))
		{
			return (CacheEntry)entries[key];
		}
		return null;
	}
}
