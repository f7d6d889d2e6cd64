/*
 * Holds PackedRecord entries sorted in ascending order of GetId, so that lookups can use binary
 * search. GetOrAddEntry keeps that order by inserting new records at their sorted position.
 * SetValue and GetValue route cell access through a record's id and then into the record. A
 * separate ObjectRegistry buffer is created on first access.
 */
using System;
using System.Collections;

internal class SortedEntryList
{
	// Fields
	internal ArrayList entries;
	internal ObjectRegistry buffer;

	// Properties
	internal ObjectRegistry Buffer
	{
		get
		{
			if (buffer == null)
				buffer = new ObjectRegistry();
			return buffer;
		}
	}

	/// <summary>
	/// Both bounds rely on the sort order and give 0 when the list is empty.
	/// </summary>
	internal int MaxValue => entries.Count == 0 ? 0 : ((PackedRecord) entries[entries.Count - 1]).GetId();
	internal int MinValue => entries.Count == 0 ? 0 : ((PackedRecord) entries[0]).GetId();

	internal bool HasEntries => entries.Count != 0;

	// Constructors
	internal SortedEntryList()
	{
		entries = new ArrayList();
	}

	// Methods
	internal void CopyFrom(SortedEntryList source)
	{
		// Each record is rebuilt with a new PackedRecord and then filled from the source record,
		// so the copy does not share record objects with the source.
		entries = new ArrayList(source.entries.Count);
		for (int i = 0; i < source.entries.Count; i++)
		{
			PackedRecord row = (PackedRecord) source.entries[i];
			PackedRecord copy = new PackedRecord(row.GetId());
			entries.Add(copy);
			copy.CopyFrom(row);
		}
	}

	/// <summary>
	/// Returns the index of the first record whose id lies in [minId, maxId], or -1 if there is
	/// none. The scan stops early once it passes maxId.
	/// </summary>
	internal int FindIndexInRange(int minId, int maxId)
	{
		if (entries.Count == 0)
			return -1;
		for (int ret = 0; ret < entries.Count; ret++)
		{
			PackedRecord r = (PackedRecord) entries[ret];
			if (r.GetId() > maxId)
				return -1;
			if (r.GetId() >= minId)
				return ret;
		}
		return -1;
	}

	internal PackedRecord FindEntry(int index)
	{
		if (entries.Count == 0) return null;
		int indexUp = 0;
		int indexDown = entries.Count - 1;
		// Checking the last record first handles ids at or beyond the end without a search.
		PackedRecord r = (PackedRecord) entries[indexDown];
		if (r.GetId() == index)
			return r;
		if (r.GetId() < index)
			return null;
		while (indexUp <= indexDown)
		{
			int i = (indexUp + indexDown) / 2;
			r = (PackedRecord) entries[i];
			if (r.GetId() == index)
				return r;
			if (r.GetId() >= index)
				indexDown = i - 1;
			else
				indexUp = i + 1;
		}
		return null;
	}

	internal object GetValue(int rowIndex, int cellIndex)
	{
		PackedRecord row = FindEntry(rowIndex);
		if (row != null)
			return row.LookupValue(cellIndex);
		return null;
	}

	/// <summary>
	/// Returns the record with this id, creating and inserting one if it is missing.
	/// </summary>
	internal PackedRecord GetOrAddEntry(int index)
	{
		if (entries.Count == 0)
		{
			PackedRecord r = new PackedRecord(index);
			entries.Add(r);
			return r;
		}

		int indexUp = 0;
		int indexDown = entries.Count - 1;
		int i = 0;
		PackedRecord current = (PackedRecord) entries[indexDown];
		if (current.GetId() == index)
			return current;
		if (current.GetId() < index)
		{
			PackedRecord r1 = new PackedRecord(index);
			entries.Add(r1);
			return r1;
		}
		while (indexUp <= indexDown)
		{
			i = (indexUp + indexDown) / 2;
			current = (PackedRecord) entries[i];
			if (current.GetId() == index)
				return current;
			if (current.GetId() >= index)
				indexDown = i - 1;
			else
				indexUp = i + 1;
		}
		// After the search, current is the last record probed. New record goes before it if its id
		// is larger, otherwise after it. Example: ids [2,5,9] with index 7 end at i=2 on 9, so 7
		// is inserted at 2.
		PackedRecord r2 = new PackedRecord(index);
		if (current.GetId() >= index)
			entries.Insert(i, r2);
		else
			entries.Insert(i + 1, r2);
		return r2;
	}

	internal void SetValue(int rowIndex, int cellIndex, object value)
	{
		PackedRecord rec = GetOrAddEntry(rowIndex);
		rec.WriteEntry(cellIndex, value);
	}
}
