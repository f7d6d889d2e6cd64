/*
 * Stores CacheEntry2 objects in a Hashtable keyed by each entry's uuf() value, and falls back to
 * the series' utk() entry for any key it lacks. SyncFrom fills the unset parts of every stored
 * entry from that same default entry, so both lookups and syncing depend on the series given to
 * the constructor.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class EntryCache
{
	private readonly Hashtable entries = new Hashtable();

	private readonly ChartSeries series;

	[SpecialName]
	internal CacheEntry2 ItemAt(int A_0)
	{
		// Hashtable returns null for an absent key, so a missing index yields the series default
		// instead.
		if (entries[A_0] == null)
		{
			return series.utk();
		}
		return (CacheEntry2)entries[A_0];
	}

	[SpecialName]
	internal CacheEntry2 First()
	{
		return ItemAt(0);
	}

	[SpecialName]
	internal bool HasEntries()
	{
		return entries.Count > 0;
	}

	internal void Add(CacheEntry2 A_0)
	{
		// A second entry with the same uuf() key replaces the first.
		entries[A_0.uuf()] = A_0;
	}

	internal void SyncFrom()
	{
		IDictionaryEnumerator dictionaryEnumerator = entries.GetEnumerator();
		try
		{
			while (dictionaryEnumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)dictionaryEnumerator.Current;
				CacheEntry2 entry = (CacheEntry2)dictionaryEntry.Value;
				if (!entry.uuk() && series.utk().uuk())
				{
					entry.uug(series.utk().uuj());
				}
				if (entry.uuk() && series.utk().uuk())
				{
					// A zux of 0 counts as unset and takes the default's value.
					if (entry.uuj().zux() == 0)
					{
						entry.uuj().zux(series.utk().uuj().zux());
					}
					if (entry.uuj().zva() && !series.utk().uuj().zva())
					{
						entry.uuj().zux(series.utk().uuj().zuy());
					}
				}
				// Copies from the default only when the entry has neither value; when the default
				// has both, both are copied.
				if (entry.uul().utx() == null && entry.uul().utw() == null)
				{
					if (series.utk().uul().utw() != null)
					{
						entry.uul().utw(series.utk().uul().utw());
					}
					if (series.utk().uul().utx() != null)
					{
						entry.uul().utx(series.utk().uul().utx());
					}
				}
				// A negative uuh counts as unset and is replaced only by a non-negative default.
				if (entry.uuh() < 0 && series.utk().uuh() >= 0)
				{
					entry.uuh(series.utk().uuh());
				}
			}
		}
		finally
		{
			if (dictionaryEnumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}

	internal EntryCache(ChartSeries A_0)
	{
		series = A_0;
	}
}
