/*
 * Stores entries in insertion order, numbers them from 1 when added, fetches them by that number,
 * and writes each one to a BinaryWriter.
 */
using System;
using System.IO;
using System.Collections;

internal class EntryList2 : IEntryList
{
	private readonly ArrayList entries = new ArrayList();

	public EntryList2()
	{
	}

	Entry IEntryList.__n5feceb66ffc86f38d952786c(int A_0)
	{
		if (entries.Count == 0)
		{
			return null;
		}
		// A position past the end gives the last entry: with 3 entries, position 5 reads index 2.
		return (Entry)entries[((A_0 <= entries.Count) ? A_0 : entries.Count) - 1];
	}

	int IEntryList.__n5feceb66ffc86f38d952786c(Entry A_0)
	{
		entries.Add(A_0);
		return entries.Count;
	}

	internal void __n5feceb66ffc86f38d952786c(BinaryWriter A_0, int A_1)
	{
		foreach (Entry entry in entries)
		{
			entry.jtp = (uint)A_1;
			entry.fpe(A_0);
		}
	}
}
