using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Table of fixed-size directory entries.
/// </summary>
internal class EntryTable
{
	/// <summary>
	/// List of owned entries
	/// </summary>
	private List<DirectoryEntry> entries = new List<DirectoryEntry>();

	/// <summary>
	/// Owned entries
	/// </summary>
	public List<DirectoryEntry> Entries
	{
		get
		{
			return this.entries;
		}
	}

	/// <summary>
	/// New empty instance
	/// </summary>
	public EntryTable()
	{
	}

	public EntryTable(byte[] data)
	{
		if (data != null)
		{
			int pos;
			int count;

			pos = 0;
			count = data.Length;

			this.entries = new List<DirectoryEntry>();

			int index = 0;

			while (pos < count)
			{
				this.entries.Add(new DirectoryEntry(data, pos, index));
				pos += 128;
				index++;
			}
		}
		else
		{
			throw new ArgumentNullException("data");
		}
	}

	/// <summary>
	/// Returns index of the first empty entry (-1 if not exist)
	/// </summary>
	/// <returns></returns>
	public int FindEmptySlot()
	{
		int result = -1;
		int low = 0;
		int high = this.entries.Count;

		while (low < high)
		{
			DirectoryEntry entry = this.entries[low];

			if ((int)entry.Type == 0)
			{
				result = low;
				break;
			}

			low++;
		}
		return result;
	}

	internal void Insert(DirectoryEntry item)
	{
		int index = FindEmptySlot();

		if (index >= 0)
		{
			this.entries[index] = item;
			item.Index = index;
		}
		else
		{
			this.entries.Add(item);
		}
	}

	public void WriteEntries(Stream stream)
	{
		if (stream != null)
		{
			for (int indx = 0; indx < this.entries.Count; indx++)
			{
				DirectoryEntry entry = this.entries[indx];
				entry.Write(stream);
			}
		}
		else
		{
			throw new ArgumentNullException("stream");
		}
	}
}
