/*
 * Stores series entries in slots 1 to 48. A lookup falls back to the nearest filled slot below the
 * requested one, so a single entry in slot 1 serves every valid index.
 */
using System;
using System.Reflection;

[DefaultMember("Item")]
internal class EntryTable
{
	[System.Runtime.CompilerServices.SpecialName]
	internal SeriesEntry GetEntry(int index)
	{
		ValidateIndex(index);
		SeriesEntry entry;
		// Walks down from index toward 1 until it finds a non-null slot, and returns null if all
		// of them are empty.
		for (entry = null; entry == null && index >= 1; index--)
		{
			entry = entries[index];
		}
		return entry;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEntry(int index, SeriesEntry entry)
	{
		ValidateIndex(index);
		entries[index] = entry;
	}

	private static void ValidateIndex(int index)
	{
		if (index < 1 || index > 48)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("棺鷅曑蟵嘂", 16));
		}
	}

	private readonly SeriesEntry[] entries = new SeriesEntry[49];
}
