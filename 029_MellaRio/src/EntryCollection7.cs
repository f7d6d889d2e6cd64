internal abstract partial class EntryCollection7 : System.Collections.IEnumerable
{
	/// <summary>
	/// Holds TableEntry objects in insertion order; positions from GetAt and IndexOf index this
	/// list.
	/// </summary>
	private System.Collections.ArrayList entries = new System.Collections.ArrayList();

	public int Count
	{
		get
		{
			return entries.Count;
		}
	}

	public virtual TableEntry this[string name]
	{
		get
		{
			// Blank names throw. Otherwise the first entry matching under current-culture
			// lowercase comparison is returned, or null if none matches.
			if (!Utilities.HasText(name))
			{
				throw new CriteriaException(StatusCode.InvalidArgument, "ප\u0000\u0000");
			}
			Utilities.RequireNonEmpty(name, "\u0011\u0001\u0000\u0003\b\u0017/\u001c\u000f");
			for (int i = 0; i < entries.Count; i++)
			{
				TableEntry entry = (TableEntry)entries[i];
				if (entry.Name.ToLower() == name.ToLower())
				{
					return entry;
				}
			}
			return null;
		}
	}

	public TableEntry GetAt(int index)
	{
		return (TableEntry)entries[index];
	}

	public System.Collections.IEnumerator GetEnumerator()
	{
		return entries.GetEnumerator();
	}

	internal TableEntry Add(EntryKind scope, int flags, string name, object value, bool hidden)
	{
		TableEntry entry = new TableEntry(this, scope, flags, name, value, hidden);
		entries.Add(entry);
		return entry;
	}

	/// <summary>
	/// Appends the entry without changing the owner it was built with.
	/// </summary>
	internal TableEntry Add(TableEntry entry)
	{
		entries.Add(entry);
		return entry;
	}

	public bool Contains(string name)
	{
		int num = IndexOf(name);
		return num != -1;
	}

	public int IndexOf(string name)
	{
		// A null name throws when lowered; -1 means no entry matched.
		for (int i = 0; i < entries.Count; i++)
		{
			TableEntry entry = (TableEntry)entries[i];
			if (entry.Name.ToLower() == name.ToLower())
			{
				return i;
			}
		}
		return -1;
	}

	public void Remove(string name)
	{
		Utilities.RequireNonEmpty(name, "\u0011\u0001\u0000\u0003\b\u0017/\u001c\u000f");
		int num = IndexOf(name);
		if (num != -1)
		{
			RemoveEntryAt(num);
		}
	}

	public void RemoveEntryAt(int index)
	{
		TableEntry entry = GetAt(index);
		entries.RemoveAt(index);
		// Drops the first hidden companion whose base equals the removed entry's flags. Removing a
		// companion itself removes nothing more, because its flags carry the link bit and
		// BaseFlags never has it.
		for (int i = 0; i < Count; i++)
		{
			TableEntry linked = (TableEntry)entries[i];
			if (linked.HasLinkFlag() && linked.BaseFlags == entry.Flags)
			{
				entries.RemoveAt(i);
				break;
			}
		}
	}

	public void Clear()
	{
		entries.Clear();
	}

	internal virtual EntryCollection7 CloneEntries()
	{
		// Also copies subclass fields. Entries get fresh shallow clones, but each clone's owner
		// still points to the source collection and values are shared.
		EntryCollection7 copy = (EntryCollection7)MemberwiseClone();
		copy.entries = new System.Collections.ArrayList();
		for (int i = 0; i < entries.Count; i++)
		{
			TableEntry entry = (TableEntry)entries[i];
			copy.entries.Add(entry.Clone());
		}
		return copy;
	}
}
