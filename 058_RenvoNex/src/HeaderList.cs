/*
 * Keeps vCard properties in a growable array and finds them by name, ignoring case. The array
 * starts at four slots on the first insert and doubles when full, and count marks how many slots
 * are in use. Insert and RemoveAt shift items to keep them contiguous. IndexOf takes a property
 * name rather than a property, so Contains, Remove, GetHeader, SetHeader and RemoveItem all look
 * up by name. SetHeader replaces the first match or appends, and GetHeaders returns every match in
 * list order.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Threading;

[DefaultMember("Item")]
internal class HeaderList : IList
{
	private VCardProperty[] items;

	private int count;

	private object syncRoot;

	public int GetCapacity()
	{
		if (this.items != null)
		{
			return this.items.Length;
		}
		return 0;
	}

	/// <summary>
	/// Any value not greater than count throws, even one equal to count; a change copies the used
	/// slots into a new array, so a full list of four moves into eight slots.
	/// </summary>
	public void SetCapacity(int value)
	{
		if (value <= this.count)
		{
			throw new ArgumentOutOfRangeException("value", "The Capacity value should be more than the Count of items in List");
		}
		if (this.GetCapacity() != value)
		{
			VCardProperty[] array = new VCardProperty[value];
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
				// CompareExchange keeps only the first object when threads race, so every caller
				// gets the same lock object.
				Interlocked.CompareExchange(ref this.syncRoot, new object(), null);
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
			if (index < 0 || index >= this.count)
			{
				throw new ArgumentOutOfRangeException("index", "Index should be positive integer that is less than Count");
			}
			return this.items[index];
		}
		set
		{
			if (index < 0 || index >= this.count)
			{
				throw new ArgumentOutOfRangeException("index", "Index should be positive integer that is less than Count");
			}
			// Accepts null or a VCardProperty and only replaces an existing slot; it never grows
			// the list.
			if (value != null && !(value is VCardProperty))
			{
				throw new ArgumentException("Parameter value should be an instance of the VCardHeader class", "value");
			}
			this.items[index] = (VCardProperty)value;
		}
	}

	public int Add(object value)
	{
		this.Insert(this.count, value);
		return this.count - 1;
	}

	public void Clear()
	{
		// Capacity is kept, while the new array drops the references to the old items.
		this.items = new VCardProperty[this.GetCapacity()];
		this.count = 0;
	}

	public bool Contains(object value)
	{
		return this.IndexOf(value) > -1;
	}

	public int IndexOf(object value)
	{
		// An argument other than null or a string throws, a VCardProperty included; the lowest
		// matching index wins.
		if (value != null && !(value is string))
		{
			throw new ArgumentException("Parameter should be string", "name");
		}
		int i = 0;
		while (i < this.count)
		{
			if (this.items[i].GetName().Equals((string)value, StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
			i++;
		}
		return -1;
	}

	public void Insert(int index, object value)
	{
		if (value != null && !(value is VCardProperty))
		{
			throw new ArgumentException("Parameter value should be header", "value");
		}
		if (index > this.count || index < 0)
		{
			throw new ArgumentOutOfRangeException("index", "Index should be positive integer that is less than Count");
		}
		if (this.GetCapacity() == 0)
		{
			this.SetCapacity(4);
		}
		else if (this.GetCapacity() == this.count)
		{
			this.SetCapacity(this.GetCapacity() * 2);
		}
		// Moves items from the end down to index one slot right; with count 3 and index 1, slot 2
		// goes to 3 and slot 1 to 2 before value lands in 1.
		int num = this.count - 1;
		while (num >= index)
		{
			this.items[num + 1] = this.items[num];
			num--;
		}
		this.items[index] = (VCardProperty)value;
		this.count++;
	}

	public void Remove(object value)
	{
		// Only the first match is removed; a missing name gives -1, which makes RemoveAt throw.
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
		// Decrements count and clears the freed last slot in one step, so the array keeps no stale
		// reference.
		this.items[this.count = this.count - 1] = null;
	}

	public void CopyTo(Array array, int index)
	{
		Array.Copy(this.items ?? new VCardProperty[0], 0, array, index, this.count);
	}

	public IEnumerator GetEnumerator()
	{
		// Enumerates a copy, so changing the list inside a loop does not affect that loop.
		VCardProperty[] array = new VCardProperty[this.count];
		if (this.count > 0)
		{
			Array.Copy(this.items, array, this.count);
		}
		return array.GetEnumerator();
	}

	public VCardProperty GetHeader(string name)
	{
		int num = this.IndexOf(name);
		if (num < 0)
		{
			throw new ArgumentOutOfRangeException("name", "List does not contain a header");
		}
		return this.items[num];
	}

	public void SetHeader(string name, VCardProperty value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		int num = this.IndexOf(name);
		if (num < 0)
		{
			this.Add(value);
			return;
		}
		this.items[num] = value;
	}

	public VCardProperty[] GetHeaders(string name)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.count; i++)
		{
			if (this.items[i].GetName().Equals(name, StringComparison.OrdinalIgnoreCase))
			{
				arrayList.Add(this.items[i]);
			}
		}
		return (VCardProperty[])arrayList.ToArray(typeof(VCardProperty));
	}

	public void RemoveItem(object name)
	{
		int index;
		// Repeats the lookup after each removal until no property with the name is left.
		while ((index = this.IndexOf(name)) >= 0)
		{
			this.RemoveAt(index);
		}
	}
}
