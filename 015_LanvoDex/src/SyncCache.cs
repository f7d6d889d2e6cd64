/*
 * Keeps one NamedActionTable per name, built from the given entries and returned by Lookup.
 */
using System.Collections;

internal class SyncCache
{
	private Hashtable tables;

	private object syncRoot = new object();

	public SyncCache()
	{
		tables = new Hashtable();
	}

	public void Register(string name, string[] entries)
	{
		// The unlocked check skips the lock for known names, and the check inside the lock adds
		// each name once; a later call with other entries keeps the first table.
		if (tables.ContainsKey(name))
		{
			return;
		}

		bool lockTaken = false;
		try
		{
			System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
			if (!tables.ContainsKey(name))
			{
				NamedActionTable table = new NamedActionTable();
				for (int i = 0; i < entries.Length; i++)
				{
					table.SetEntry(i, entries[i]);
				}
				tables.Add(name, table);
			}
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(syncRoot);
			}
		}
	}

	internal NamedActionTable Lookup(string name)
	{
		// Returns null for an unknown name.
		if (tables.ContainsKey(name))
		{
			return (NamedActionTable)tables[name];
		}
		return null;
	}
}
