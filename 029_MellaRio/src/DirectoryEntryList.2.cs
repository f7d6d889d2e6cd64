/*
 * Holds the directory as an ordered list of DirectoryEntry records. The byte constructor cuts the
 * buffer into consecutive 128-byte records and numbers them from 0. InsertEntry fills the first
 * Invalid slot before appending. WriteEntries writes the records in list order. Each Write ends
 * 128 bytes after it started, so the records are packed back to back.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Collections.Generic;
using System.IO;

class DirectoryEntryList
{
	public List<DirectoryEntry> Entries
	{
		get
		{
			return entries;
		}
	}

	private List<DirectoryEntry> entries = new List<DirectoryEntry>();

	public DirectoryEntryList()
	{
	}

	public DirectoryEntryList(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 7));
		}
		int num = 0;
		int num2 = data.Length;
		entries = new List<DirectoryEntry>();
		// Offsets run 0, 128, 256…, each paired with index i.
		for (int i = 0; num < num2; i++)
		{
			entries.Add(new DirectoryEntry(data, num, i));
			num += 128;
		}
	}

	public int FindFreeSlot()
	{
		int result = -1;
		int num = 0;
		int count = entries.Count;
		while (num < count)
		{
			DirectoryEntry entry = entries[num];
			if (entry.Type == DirectoryEntry.EntryType.Invalid)
			{
				result = num;
				break;
			}
			num++;
		}
		// Returns -1 when no Invalid entry exists, including for an empty list.
		return result;
	}

	internal void InsertEntry(DirectoryEntry entry)
	{
		int num = FindFreeSlot();
		if (num >= 0)
		{
			entries[num] = entry;
			entry.Index = num;
		}
		else
		{
			// An appended entry keeps the Index it already had.
			entries.Add(entry);
		}
	}

	public void WriteEntries(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 18));
		}
		int num = 0;
		int count = entries.Count;
		while (num < count)
		{
			DirectoryEntry entry = entries[num];
			entry.Write(stream);
			num++;
		}
	}
}
