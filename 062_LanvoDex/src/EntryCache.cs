/*
 * Keeps named CacheEntry objects in a Hashtable: AddEntry builds and fills an entry only for an
 * unseen name, and FindEntry returns that entry or null.
 */
using System.Collections;

internal class EntryCache
{
	#region Fields

	private Hashtable m_entries;

	private object m_lock = new object();			  // Lock object used to prevent collections from simultaneous access

	#endregion

	#region Constructor

	public EntryCache()
	{
		m_entries = new Hashtable();
	}

	#endregion

	#region Methods

	/// <summary>
	/// Each value is stored at the index it has in the array; adding a name that already exists is
	/// silently ignored and its stored values stay unchanged.
	/// </summary>
	public void AddEntry(string name, string[] Values)
	{
		if (!m_entries.ContainsKey(name))
		{
			lock (m_lock)
			{
				// The key is rechecked under the lock so two threads that both pass the outer
				// check cannot add the same name, which would make Hashtable.Add throw.
				if (!m_entries.ContainsKey(name))
				{
					CacheEntry entry = new CacheEntry();
					for (int i = 0; i < Values.Length; i++)
					{
						entry.SetValue(i, Values[i]);
					}
					m_entries.Add(name, entry);
				}
			}
		}
	}

	internal CacheEntry FindEntry(string name)
	{
		if (m_entries.ContainsKey(name))
		{
			return (CacheEntry)m_entries[name];
		}
		return null;
	}

	#endregion
}
