/*
 * Maps int keys to object values using two parallel arrays kept sorted by key, where only slots 0
 * to count-1 are in use. Lookups, the indexer setter and Add locate a key with qp.ᜀ over that used
 * range. Insert shifts later entries right and RemoveAt shifts them left, so both arrays stay in
 * step and in order. Storage grows by doubling through the Capacity setter, which copies the used
 * entries into new arrays.
 */
using System;

[System.Diagnostics.DebuggerStepThrough()]
internal class SortedIntMap
{
	private const int DefaultCapacity = 16;

	private int count;

	private int[] keys;

	private object[] values;

	public SortedIntMap()
	{
		// Both arrays always have the same length, and that length is what Capacity reports.
		this.keys = new int[16];
		this.values = new object[16];
	}

	public SortedIntMap(int capacity)
	{
		int num = 5;
		// A capacity of zero is accepted and gives empty arrays; the first Insert then grows them
		// to 16 slots.
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("\0", num));
		}
		this.keys = new int[capacity];
		this.values = new object[capacity];
	}

	public int Capacity
	{
		get
		{
			return this.keys.Length;
		}
		set
		{
			int num = 8;
			if (value == this.keys.Length)
			{
				return;
			}
			// Shrinking below the number of stored entries would drop data, so it is refused.
			if (value < this.count)
			{
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("\0", num));
			}
			// A value of zero only gets this far when the map is empty, and it resets storage to
			// 16 slots rather than to empty arrays, so TrimToSize on an empty map still leaves 16
			// slots.
			if (value > 0)
			{
				int[] array = new int[value];
				object[] array2 = new object[value];
				if (this.count > 0)
				{
					Array.Copy(this.keys, 0, array, 0, this.count);
					Array.Copy(this.values, 0, array2, 0, this.count);
				}
				this.keys = array;
				this.values = array2;
			}
			else
			{
				this.keys = new int[16];
				this.values = new object[16];
			}
		}
	}

	public int Count
	{
		get
		{
			return this.count;
		}
	}

	public object this[int key]
	{
		get
		{
			int num = this.IndexOfKey(key);
			// A missing key yields null, which cannot be told apart from a key stored with a null
			// value.
			if (num < 0)
			{
				return null;
			}
			return this.values[num];
		}
		set
		{
			// A non-negative result is the key's slot, so that value is replaced. Otherwise the
			// complement of the result is the slot to insert at. This means setting a new key
			// never throws, unlike Add.
			int num = qp.ᜀ(this.keys, 0, this.count, key);
			if (num >= 0)
			{
				this.values[num] = value;
				return;
			}
			this.Insert(~num, key, value);
		}
	}

	public void Add(int key, object value)
	{
		int num;
		int num2 = 5;
		num = qp.ᜀ(this.keys, 0, this.count, key);
		if (num >= 0)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("\0", num2));
		}
		this.Insert(~num, key, value);
	}

	public void Clear()
	{
		this.count = 0;
		this.keys = new int[16];
		this.values = new object[16];
	}

	protected SortedIntMap CreateEmptyCopy()
	{
		// MemberwiseClone keeps the runtime type and every other field. The fresh arrays of the
		// same capacity stop the copy from sharing storage with this map.
		SortedIntMap copy = (SortedIntMap)this.MemberwiseClone();
		copy.count = 0;
		copy.keys = new int[this.keys.Length];
		copy.values = new object[this.values.Length];
		return copy;
	}

	public bool ContainsKey(int key)
	{
		return this.IndexOfKey(key) >= 0;
	}

	public bool Contains(int key)
	{
		return this.IndexOfKey(key) >= 0;
	}

	public bool ContainsValue(object value)
	{
		return this.IndexOfValue(value) >= 0;
	}

	private void EnsureCapacity(int min)
	{
		// Growth doubles the current length, or uses 16 when the length is zero, but never goes
		// below min. For example, a full 16-slot map grows to 32 slots.
		int num = (this.keys.Length == 0) ? 16 : (this.keys.Length * 2);
		if (num < min)
		{
			num = min;
		}
		this.Capacity = num;
	}

	public object GetByIndex(int index)
	{
		int num2 = 18;
		if (index < 0 || index >= this.count)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("\0", num2));
		}
		return this.values[index];
	}

	public int GetKey(int index)
	{
		int num2 = 8;
		if (index < 0 || index >= this.count)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("\0", num2));
		}
		return this.keys[index];
	}

	public int IndexOfKey(int key)
	{
		int num = qp.ᜀ(this.keys, 0, this.count, key);
		if (num < 0)
		{
			return -1;
		}
		return num;
	}

	public int IndexOfValue(object value)
	{
		// Only the used range is searched, using Array.IndexOf's Equals comparison, so the match
		// with the lowest key wins.
		return Array.IndexOf<object>(this.values, value, 0, this.count);
	}

	private void Insert(int index, int key, object value)
	{
		// Growing first guarantees a free slot past the end for the shift below.
		if (this.count == this.keys.Length)
		{
			this.EnsureCapacity(this.count + 1);
		}
		if (index < this.count)
		{
			// For example, inserting at index 1 with count 3 moves entries 1 and 2 up to slots 2
			// and 3, which opens slot 1.
			Array.Copy(this.keys, index, this.keys, index + 1, this.count - index);
			Array.Copy(this.values, index, this.values, index + 1, this.count - index);
		}
		this.keys[index] = key;
		this.values[index] = value;
		this.count++;
	}

	public void RemoveAt(int index)
	{
		int num2 = 11;
		if (index < 0 || index >= this.count)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("\0", num2));
		}
		this.count--;
		if (index < this.count)
		{
			Array.Copy(this.keys, index + 1, this.keys, index, this.count - index);
			Array.Copy(this.values, index + 1, this.values, index, this.count - index);
		}
		// Clearing the vacated last slot drops the map's reference to the removed value.
		this.keys[this.count] = 0;
		this.values[this.count] = null;
	}

	public void Remove(int key)
	{
		int num = this.IndexOfKey(key);
		if (num >= 0)
		{
			this.RemoveAt(num);
		}
	}

	/// <summary>
	/// The backing array itself is returned. Its length is Capacity, entries from Count onward are
	/// unused, and writes to it change the map.
	/// </summary>
	public int[] GetKeys()
	{
		return this.keys;
	}

	public object[] GetValues()
	{
		return this.values;
	}

	public void SetByIndex(int index, object value)
	{
		int num2 = 9;
		if (index < 0 || index >= this.count)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("\0", num2));
		}
		this.values[index] = value;
	}

	public void TrimToSize()
	{
		this.Capacity = this.count;
	}
}
