/*
 * Keeps a growable array of ContentLine entries behind the non-generic IList interface, where
 * lookups go by header name rather than by object. Insert is the one path that stores new items
 * and grows the array, starting at 4 slots and then doubling; Add appends through it. RemoveAt
 * shifts later items left. IndexOf, Contains, Remove and the name-based helpers compare a string
 * argument with each entry's Name, ignoring case, so they take a name, not a ContentLine.
 */
using System;
using System.Collections;

internal class VCardHeaderList : IList
{
	/// <summary>
	/// Only the first count slots hold entries; every path that adds, removes or reallocates keeps
	/// the slots past count null.
	/// </summary>
	private ContentLine[] items;
	private int count;
	private object syncRoot;
	public VCardHeaderList()
	{
	}
	public int Capacity
	{
		get
		{
			if (this.items == null)
			{
				return 0;
			}
			return this.items.Length;
		}
		// Reallocates to exactly value slots and copies the live entries; a value below Count
		// throws, and the current capacity is a no-op.
		set
		{
			if (value < this.count)
			{
				throw new ArgumentOutOfRangeException("value", "The Capacity value should be more than the Count of items in List");
			}
			if (this.Capacity == value)
			{
				return;
			}
			ContentLine[] array = new ContentLine[value];
			if (this.count > 0)
			{
				Array.Copy(this.items, array, this.Count);
			}
			this.items = array;
		}
	}
	public int Count
	{
		get
		{
			return this.count;
		}
	}
	public bool IsSynchronized
	{
		get
		{
			return false;
		}
	}
	public object SyncRoot
	{
		get
		{
			if (this.syncRoot == null)
			{
				// CompareExchange installs the new object only if none is set yet, so concurrent
				// first callers all get the same lock object.
				System.Threading.Interlocked.CompareExchange(ref this.syncRoot, new object(), null);
			}
			return this.syncRoot;
		}
	}
	bool IList.IsFixedSize
	{
		get
		{
			return false;
		}
	}
	bool IList.IsReadOnly
	{
		get
		{
			return false;
		}
	}
	object IList.this[int index]
	{
		get
		{
			if (index >= 0)
			{
				if (index < this.count)
				{
					return this.items[index];
				}
			}
			throw new ArgumentOutOfRangeException("index", "Index should be positive integer that is less than Count");
		}
		set
		{
			if (index < 0 || index >= this.count)
			{
				throw new ArgumentOutOfRangeException("index", "Index should be positive integer that is less than Count");
			}
			// Null is accepted; any other value that is not a ContentLine is rejected.
			if (value != null && !(value is ContentLine))
			{
				throw new ArgumentException("Parameter value should be an instance of the VCardHeader class", "value");
			}
			this.items[index] = (ContentLine)value;
		}
	}
	public int Add(object value)
	{
		this.Insert(this.count, value);
		// Inserting at count appends, so after the increment the new item sits at count - 1.
		return this.count - 1;
	}
	public void Clear()
	{
		// Keeps the current capacity but drops the old entries by allocating a fresh array.
		this.items = new ContentLine[this.Capacity];
		this.count = 0;
	}
	public bool Contains(object value)
	{
		return this.IndexOf(value) > -1;
	}
	public int IndexOf(object value)
	{
		// Matching is by Name, not by reference, so the argument must be a header name string; a
		// null name matches no entry and gives -1.
		if (value != null && !(value is string))
		{
			throw new ArgumentException("Parameter should be string", "name");
		}
		for (int i = 0; i != this.count; i++)
		{
			if (this.items[i].Name.Equals((string)value, StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
		}
		return -1;
	}
	public void Insert(int index, object value)
	{
		if (value != null && !(value is ContentLine))
		{
			throw new ArgumentException("Parameter value should be header", "value");
		}
		if (index < 0 || index > this.count)
		{
			throw new ArgumentOutOfRangeException("index", "Index should be positive integer that is less than Count");
		}
		// The first insert into an empty backing array allocates 4 slots; index must then be 0, so
		// no shift is needed.
		if (this.Capacity == 0)
		{
			this.Capacity = 4;
		}
		else
		{
			// When full, the capacity doubles before shifting, e.g. 4 becomes 8 on the fifth
			// insert; items from index onward then move right one slot, working from the end so
			// none is overwritten.
			if (this.Capacity == this.count)
			{
				this.Capacity = this.Capacity * 2;
			}
			for (int i = this.count - 1; i >= index; i--)
			{
				this.items[i + 1] = this.items[i];
			}
		}
		this.items[index] = (ContentLine)value;
		this.count++;
	}
	public void Remove(object value)
	{
		// Removes only the first entry with this name; a name that is not present gives -1, which
		// RemoveAt rejects with ArgumentOutOfRangeException.
		this.RemoveAt(this.IndexOf(value));
	}
	public void RemoveAt(int index)
	{
		if (index < 0 || index >= this.count)
		{
			throw new ArgumentOutOfRangeException("index", "Index should be positive integer that is less than Count");
		}
		for (int i = index + 1; i < this.Count; i++)
		{
			this.items[i - 1] = this.items[i];
		}
		// Decrements count and nulls the freed last slot; e.g. with count 3, RemoveAt(0) moves
		// slots 1 and 2 to 0 and 1, count becomes 2, and slot 2 is cleared.
		this.items[this.count = this.count - 1] = null;
	}
	public void CopyTo(Array array, int index)
	{
		if (this.count > 0)
		{
			Array.Copy(this.items, 0, array, index, this.count);
		}
	}
	public IEnumerator GetEnumerator()
	{
		// Enumerates a snapshot copy, so changing the list inside a foreach does not affect the
		// items being iterated.
		ContentLine[] array = new ContentLine[this.count];
		if (this.count > 0)
		{
			Array.Copy(this.items, array, this.count);
		}
		return array.GetEnumerator();
	}
	public ContentLine GetHeader(string name)
	{
		int index = this.IndexOf(name);
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException("name", "List does not contain a header");
		}
		return this.items[index];
	}
	/// <summary>
	/// Replaces the first entry with this name in place, or appends when none exists; later entries
	/// with the same name are left untouched.
	/// </summary>
	public void SetHeader(string name, ContentLine value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		int index = this.IndexOf(name);
		if (index < 0)
		{
			this.Add(value);
			return;
		}
		this.items[index] = value;
	}
	/// <summary>
	/// Returns every entry with this name, in list order, or an empty array when none match.
	/// </summary>
	public ContentLine[] GetHeaders(string name)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i != this.count; i++)
		{
			if (this.items[i].Name.Equals(name, StringComparison.OrdinalIgnoreCase))
			{
				arrayList.Add(this.items[i]);
			}
		}
		return (ContentLine[])arrayList.ToArray(typeof(ContentLine));
	}
	/// <summary>
	/// Rescans from the start after each removal until IndexOf finds no entry with this name, so
	/// every match is removed.
	/// </summary>
	public void RemoveMatch(object value)
	{
		int index;
		while ((index = this.IndexOf(value)) >= 0)
		{
			this.RemoveAt(index);
		}
	}
}
