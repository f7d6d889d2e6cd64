/*
 * Keeps an ordered list of cache entries, each wrapping an external workbook reference, for the
 * workbook passed in at construction. Both FindOrAdd overloads build a reference and match it by
 * workbook name, ignoring case. A match replaces the existing entry in place; otherwise the
 * reference is registered with the host workbook and appended. CopyFrom and Append add entries
 * without that name check.
 */
using System.Collections;

internal class EntryList
{
	private Workbook2 workbook;

	private ArrayList entries;

	private int localIndex;

	internal Workbook2 Host
	{
		get
		{
			return workbook;
		}
	}

	internal EntryList(Workbook2 workbook)
	{
		this.workbook = workbook;
		this.entries = new ArrayList();
	}

	public int Count
	{
		get
		{
			return this.entries.Count;
		}
	}

	/// <summary>
	/// Returns the entry's index. On a name match the slot is overwritten and the new reference is
	/// not registered with the host workbook. Only a new name is registered, and ArrayList.Add
	/// returns the index it appended at.
	/// </summary>
	public int FindOrAdd(string workbookName, string[] sheetNames)
	{
		ExternalReference2 reference = new ExternalReference2();
		reference.SetReference(workbookName, sheetNames, EncodingKind.None);
		CacheEntry entry = new CacheEntry(this);
		entry.SetReference(reference);
		for (int index = 0; index < Count; index++)
		{
			ExternalReference2 existing = this[index].GetReference();
			if (string.Compare(existing.WorkbookName, workbookName, true) == 0)
			{
				this.entries[index] = entry;
				return index;
			}
		}
		this.workbook.ExternalReferences().Register(reference);
		return this.entries.Add(entry);
	}

	/// <summary>
	/// Same lookup and replacement as the other overload, except that the mode picks the path
	/// encoding.
	/// </summary>
	public int FindOrAdd(LoadMode mode, string workbookName, string[] sheetNames)
	{
		ExternalReference2 reference = new ExternalReference2();
		switch (mode)
		{
		case LoadMode.SameVolume:
			reference.SetReference(workbookName, sheetNames, EncodingKind.SameVolume);
			break;
		case LoadMode.DownDirectory:
			reference.SetReference(workbookName, sheetNames, EncodingKind.DownDirectory);
			break;
		case LoadMode.UpDirectory:
			reference.SetReference(workbookName, sheetNames, EncodingKind.UpDirectory);
			break;
		// Any mode other than the three above gets EncodingKind.None, the same encoding the other
		// overload always uses.
		default:
			reference.SetReference(workbookName, sheetNames, EncodingKind.None);
			break;
		}
		CacheEntry entry = new CacheEntry(this);
		entry.SetReference(reference);
		for (int index = 0; index < Count; index++)
		{
			ExternalReference2 existing = this[index].GetReference();
			if (string.Compare(existing.WorkbookName, workbookName, true) == 0)
			{
				this.entries[index] = entry;
				return index;
			}
		}
		this.workbook.ExternalReferences().Register(reference);
		return this.entries.Add(entry);
	}

	internal int Append(CacheEntry entry)
	{
		return this.entries.Add(entry);
	}

	public CacheEntry this[int index]
	{
		get
		{
			return (CacheEntry)this.entries[index];
		}
	}

	/// <summary>
	/// A null source leaves the list unchanged. Local references add no entry; only their position
	/// is kept, and with several local references the last index wins. Unset references are
	/// appended in source order, and all other references are skipped.
	/// </summary>
	internal void CopyFrom(RangeList source)
	{
		if (source == null)
		{
			return;
		}
		for (int index = 0; index < source.Count; index++)
		{
			ExternalReference2 reference = source[index];
			if (reference.IsLocal)
			{
				this.localIndex = index;
			}
			else if (reference.IsUnset)
			{
				CacheEntry entry = new CacheEntry(this);
				entry.SetReference(reference);
				this.Append(entry);
			}
		}
	}
}
