/*
 * Keeps margin entries keyed by an int. Lookups scan the records for the first KeyedEntry whose
 * key matches. Additions append a new KeyedEntry, and serialization writes the base data followed
 * by the list count.
 */
using System;
using System.IO;

internal class EntryList : SerializableList, IItemAccessor
{
	internal EntryList()
		: base((ControlCode2)61445)
	{
	}

	protected override void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
	{
		base.kwz(writer);
		fpw().tie(kxa().Count);
	}

	BoxMargins IItemAccessor.__n5feceb66ffc86f38d952786c(int key)
	{
		for (int i = 0; i < kxb(); i++)
		{
			BinaryRecord4 record = kxa().adrx(i);
			if (record is KeyedEntry)
			{
				KeyedEntry entry = (KeyedEntry)record;
				if (entry.qch != key)
				{
					continue;
				}
				return entry.__n5feceb66ffc86f38d952786c();
			}
		}
		// Null when no KeyedEntry matches; other record types are skipped.
		return null;
	}

	void IItemAccessor.__n5feceb66ffc86f38d952786c(int key, BoxMargins margins)
	{
		// The new entry's number is kxb() plus one, so 3 when kxb() returns 2.
		int num = kxb() + 1;
		KeyedEntry value = new KeyedEntry(num, key, margins);
		kxa().Add(value);
	}
}
