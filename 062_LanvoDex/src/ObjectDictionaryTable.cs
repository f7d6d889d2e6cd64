/*
 * Two-level Hashtable: each int key holds an inner Hashtable of IndexedWeight entries keyed by
 * their Index.
 */
using System.Collections;

internal class ObjectDictionaryTable:Hashtable
{
	public void AddEntry(int key, IndexedWeight entry)
	{
		if (!base.ContainsKey(key))
		{
			base[key] = new Hashtable();
		}
		Hashtable hashtable = (Hashtable)base[key];
		// An entry whose Index is already present is ignored, so the first one stays.
		if (!hashtable.ContainsKey(entry.Index))
		{
			hashtable.Add(entry.Index, entry);
		}
	}

	public Hashtable this[int key]
	{
		get
		{
			if (base.ContainsKey(key))
			{
				return (Hashtable)base[key];
			}
			// Unknown keys give null rather than an empty table.
			return null;
		}
	}
}
