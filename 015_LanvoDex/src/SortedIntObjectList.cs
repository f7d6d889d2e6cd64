/*
 * Maps int keys to object values using two parallel arrays kept sorted by key, so lookups are
 * binary searches over the first Count slots. The indexer setter and Add find the slot with
 * Array.BinarySearch and pass its complement to Insert, which grows storage through EnsureCapacity
 * and the Capacity setter, then shifts later entries right. RemoveAt shifts entries left and
 * clears the freed last slot. Index-based accessors walk entries in ascending key order.
 */
using LanvoDex.Actions;
using System;

[System.Diagnostics.DebuggerStepThrough]
internal class SortedIntObjectList
{
	// Fields
	private const int DEFAULT_CAPACITY = 0x10;
	/// <summary>
	/// Number of live entries; slots at and beyond this index in both arrays are unused.
	/// </summary>
	private int _size;
	/// <summary>
	/// Keys in strictly ascending order below _size; _values[i] belongs to _items[i].
	/// </summary>
	private int[] _items;
	private object[] _values;
	// Methods
	public SortedIntObjectList()
	{
		this._items = new int[0x10];
		this._values = new object[0x10];
	}

	public SortedIntObjectList(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("鼎ꝿ뱁ᣃﹷﵩ맫敭츯焱D楳Ꚕ멝禟$䳡썣䰥禧畩菫錭밯ᱱ㹳鵵Ʒ쵻뵽䵿", 14));
		}
		this._items = new int[capacity];
		this._values = new object[capacity];
	}

	public int Capacity
	{
		get
		{
			return this._items.Length;
		}
		set
		{
			if (value == this._items.Length)
			{
				return;
			}
			// Shrinking below the entry count would drop entries, so it is refused.
			if (value < this._size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
			}
			// Reached only on an empty list, since value < _size already threw; a zero or negative
			// request resets to 16 slots rather than zero.
			if (value <= 0)
			{
				this._items = new int[DEFAULT_CAPACITY];
				this._values = new object[DEFAULT_CAPACITY];
				return;
			}
			int[] numArray = new int[value];
			object[] destinationArray = new object[value];
			if (this._size > 0)
			{
				Array.Copy(this._items, 0, numArray, 0, this._size);
				Array.Copy(this._values, 0, destinationArray, 0, this._size);
			}
			this._items = numArray;
			this._values = destinationArray;
		}
	}

	public int Count
	{
		get
		{
			return this._size;
		}
		internal set
		{
			this._size = value;
		}
	}

	public object this[int key]
	{
		get
		{
			int index = this.IndexOfKey(key);
			if (index < 0)
			{
				// A missing key reads as null, so it cannot be told apart from a stored null;
				// ContainsKey makes that distinction.
				return null;
			}
			return this._values[index];
		}
		set
		{
			int index = System.Array.BinarySearch(this._items, 0, this._size, key);
			if (index >= 0)
			{
				this._values[index] = value;
				return;
			}
			// A negative BinarySearch result is the complement of the first larger key's index;
			// with keys 2, 5, 9 and key 7 it returns -3, so ~index is 2 and 7 lands before 9.
			this.Insert(~index, key, value);
		}
	}

	internal void ReplaceStorage(int[] keys, object[] values)
	{
		this._items = keys;
		this._values = values;
	}

	public void Add(int key, object value)
	{
		int index = System.Array.BinarySearch(this._items, 0, this._size, key);
		if (index >= 0)
		{
			// Unlike the indexer, Add rejects an existing key instead of overwriting its value.
			throw new ArgumentException(PdfNamedAction.b("塺ﾼ鴾렀敂䄄㤆䌈䄊䜌㤎ᤐ㸒昔䐖쬘䤚灜㼞Ꜩ砧⬫礭ᜯ⠱暳ē水楷♹㜻﬽䰿", 8));
		}
		this.Insert(~index, key, value);
	}

	public void Clear()
	{
		this._size = 0;
		this._items = new int[0x10];
		this._values = new object[0x10];
	}

	protected SortedIntObjectList CreateEmptyCopy()
	{
		// MemberwiseClone keeps any subclass fields, then fresh arrays of the same lengths replace
		// the shared ones so the copy starts empty with its own storage.
		SortedIntObjectList list = (SortedIntObjectList) base.MemberwiseClone();
		list._size = 0;
		list._items = new int[this._items.Length];
		list._values = new object[this._values.Length];
		return list;
	}

	public bool ContainsKey(int key)
	{
		return (this.IndexOfKey(key) >= 0);
	}

	public bool HasKey(int key)
	{
		return (this.IndexOfKey(key) >= 0);
	}

	public bool ContainsValue(object value)
	{
		return (this.IndexOfValue(value) >= 0);
	}

	private void EnsureCapacity(int min)
	{
		// Doubling keeps a run of inserts amortised linear; a full 16-slot list grows to 32.
		int capacity = (this._items.Length == 0) ? DEFAULT_CAPACITY : (this._items.Length * 2);
		if (capacity < min)
		{
			capacity = min;
		}
		this.Capacity = capacity;
	}

	public object GetValueByIndex(int index)
	{
		if ((index < 0) || (index >= this._size))
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("뼩ꓫ⥭ퟯ䁱散䭳晵Ʒⅹ᡻ݽڿ㙁㹃$⥅埇㵉㱋啍ᱏ磑ᙓᅕᙗ", 6));
		}
		return this._values[index];
	}

	public int GetKeyByIndex(int index)
	{
		if ((index < 0) || (index >= this._size))
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 5));
		}
		return this._items[index];
	}

	public int IndexOfKey(int key)
	{
		int index = System.Array.BinarySearch(this._items, 0, this._size, key);
		if (index < 0)
		{
			return -1;
		}
		return index;
	}

	public int IndexOfValue(object value)
	{
		// Linear scan using Equals, limited to live entries.
		return System.Array.IndexOf<object>(this._values, value, 0, this._size);
	}

	private void Insert(int index, int key, object value)
	{
		if (this._size == this._items.Length)
		{
			this.EnsureCapacity(this._size + 1);
		}
		if (index < this._size)
		{
			Array.Copy(this._items, index, this._items, index + 1, this._size - index);
			Array.Copy(this._values, index, this._values, index + 1, this._size - index);
		}
		this._items[index] = key;
		this._values[index] = value;
		this._size++;
	}

	public void RemoveAt(int index)
	{
		if ((index < 0) || (index >= this._size))
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("쾔䐖溘ᘚ㎜㸞臠З攪ꪬ८Ͱ媲縴範灠卶즷膹", 4));
		}
		this._size--;
		if (index < this._size)
		{
			Array.Copy(this._items, index + 1, this._items, index, this._size - index);
			Array.Copy(this._values, index + 1, this._values, index, this._size - index);
		}
		// Clearing the vacated slot drops the reference so the removed value can be collected.
		this._items[this._size] = 0;
		this._values[this._size] = null;
	}

	public void Remove(int key)
	{
		int index = this.IndexOfKey(key);
		if (index >= 0)
		{
			this.RemoveAt(index);
		}
	}

	public int[] Keys
	{
		get
		{
			// Returns the backing array itself, of length Capacity; only the first Count entries
			// are keys.
			return this._items;
		}
	}

	public object[] Values
	{
		get
		{
			return this._values;
		}
	}

	public void SetValueByIndex(int index, object value)
	{
		if ((index < 0) || (index >= this._size))
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("뼩ꓫ⥭ퟯ䁱散䭳晵Ʒⅹ᡻ݽڿ⅁㹃$⥅埇㵉㱋啍ᱏ磑ᙓᅕᙗ", 15));
		}
		this._values[index] = value;
	}

	public void TrimToSize()
	{
		// On an empty list this falls into the reset to 16 slots.
		this.Capacity = this._size;
	}
}
