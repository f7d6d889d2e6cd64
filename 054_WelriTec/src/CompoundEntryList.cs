/*
 * Holds fixed-size directory entries: a byte array is cut into 128-byte blocks, each becoming an
 * entry with its position as index, free slots (type 0) are reused before appending, and all
 * entries are written to a stream in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class CompoundEntryList
{
	public List<CompoundEntry> Entries
	{
		get
		{
			return this.entries;
		}
	}

	private List<CompoundEntry> entries = new List<CompoundEntry>();

	public CompoundEntryList()
	{
	}

	public CompoundEntryList(byte[] array)
	{
		if (array == null)
		{
			throw new ArgumentNullException("operation");
		}
		int num = 0;
		int num2 = array.Length;
		this.entries = new List<CompoundEntry>();
		// A 384-byte array yields entries 0, 1 and 2; a length that is not a multiple of 128 still
		// gives an entry for the trailing partial block.
		for (int i = 0; i < num2; i += 128)
		{
			this.entries.Add(new CompoundEntry(array, i, num));
			num++;
		}
	}

	public int FindFreeIndex()
	{
		// -1 means no entry has type 0.
		int result = -1;
		int i = 0;
		int count = this.entries.Count;
		while (i < count)
		{
			CompoundEntry entry = this.entries[i];
			if (entry.GetEntryType() == 0)
			{
				result = i;
				break;
			}
			i++;
		}
		return result;
	}

	internal void SetEntry(CompoundEntry A_0)
	{
		int num = this.FindFreeIndex();
		if (num >= 0)
		{
			this.entries[num] = A_0;
			A_0.SetIndex(num);
			return;
		}
		// An appended entry keeps whatever index it already had.
		this.entries.Add(A_0);
	}

	public void WriteEntries(Stream A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("operation");
		}
		int num = 0;
		int count = this.entries.Count;
		while (num < count)
		{
			CompoundEntry entry = this.entries[num];
			entry.Write(A_0);
			num++;
		}
	}
}
