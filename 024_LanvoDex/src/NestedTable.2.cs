/*
 * Maps an integer key to an inner Hashtable of TableEntry values keyed by aeao. AddEntry creates
 * inner tables on demand and ignores a duplicate aeao, so the first entry is kept. GetEntries
 * returns null for unknown keys.
 */
using System.Collections;


using LanvoDex.Annotations.Appearance;
[System.Reflection.DefaultMember("Item")]
internal class NestedTable : Hashtable
	{
		

		public void AddEntry(int key, TableEntry entry)
		{
			Hashtable hashtable;
			if (!ContainsKey(key))
			{
				this[key] = new Hashtable();
			}
			hashtable = (Hashtable)this[key];
			if (!hashtable.ContainsKey(entry.aeao))
			{
				hashtable.Add(entry.aeao, entry);
			}
		}

		public Hashtable GetEntries(int key)
		{
			if (ContainsKey(key))
			{
				return (Hashtable)this[key];
			}
			return null;
		}
	}
