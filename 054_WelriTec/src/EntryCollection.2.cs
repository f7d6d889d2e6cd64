/*
 * Keeps a list of er entries, parses them from a buffer and writes them to a stream in list order.
 * Store reuses the first slot whose ᜄ() is zero and appends when none is free.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class EntryCollection
{
	private List<er> entries = new List<er>();

	public List<er> Entries
	{
		get { return entries; }
	}

	public EntryCollection()
	{
	}

	public EntryCollection(byte[] buffer)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 18));
		}
		int offset = 0;
		int length = buffer.Length;
		entries = new List<er>();
		int index = 0;
		while (offset < length)
		{
			entries.Add(new er(buffer, offset, index));
			// Entries are parsed at a 128-byte stride, so a 300-byte buffer yields entries at
			// offsets 0, 128 and 256.
			offset += 128;
			index++;
		}
	}

	public int FindFreeSlot()
	{
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			er entry = entries[i];
			if ((int)entry.ᜄ() == 0)
			{
				return i;
			}
		}
		return -1;
	}

	internal void Store(er entry)
	{
		int slot = FindFreeSlot();
		if (slot >= 0)
		{
			entries[slot] = entry;
			// Only a reused slot passes its index to the entry; appended entries are not told
			// their position.
			entry.ᜃ(slot);
			return;
		}
		entries.Add(entry);
	}

	public void WriteAll(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 11));
		}
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			er entry = entries[i];
			entry.ᜀ(stream);
		}
	}
}
