/*
 * Maps int keys to objects in two parallel arrays kept in ascending key order, with count marking
 * how many leading slots are live. Lookups go through ArraySearch.ᜀ over those live slots. Insert
 * shifts later entries right and grows storage by doubling. RemoveAt shifts them left and clears
 * the freed tail slot.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using WelriTec;

[DebuggerStepThrough]
[DefaultMember("Item")]
internal class SortedIntKeyList
{
	private const int DefaultCapacity = 16;

	private int count;

	private int[] keys;

	private object[] values;

	public SortedIntKeyList()
	{
		keys = new int[16];
		values = new object[16];
	}

	public SortedIntKeyList(int capacity)
	{
		// Zero is accepted and gives empty arrays, which the first Insert grows to 16 slots.
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 9));
		}
		keys = new int[capacity];
		values = new object[capacity];
	}

	[SpecialName]
	public int Capacity()
	{
		return keys.Length;
	}

	[SpecialName]
	public void SetCapacity(int capacity)
	{
		int[] array;
		object[] array2;
		if (capacity != keys.Length)
		{
			// Shrinking below count would drop live entries, so it throws.
			if (capacity < count)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 12));
			}
			if (capacity > 0)
			{
				array = new int[capacity];
				array2 = new object[capacity];
				if (count > 0)
				{
					Array.Copy(keys, 0, array, 0, count);
					Array.Copy(values, 0, array2, 0, count);
				}
				keys = array;
				values = array2;
				return;
			}
			// Reached only when capacity is 0 with no entries, so the arrays become 16 slots
			// rather than empty.
			keys = new int[16];
			values = new object[16];
		}
	}

	[SpecialName]
	public int Count()
	{
		return count;
	}

	[SpecialName]
	public object GetItem(int key)
	{
		int num = IndexOfKey(key);
		// An absent key and a stored null both give null, and ContainsKey tells them apart.
		return (num >= 0) ? values[num] : null;
	}

	[SpecialName]
	public void SetItem(int key, object value)
	{
		// A non-negative result is the key's slot, and a negative one is complemented and used as
		// the insertion position.
		int num = ArraySearch.ᜀ(keys, 0, count, key);
		if (num >= 0)
		{
			values[num] = value;
		}
		else
		{
			Insert(~num, key, value);
		}
	}

	public void Add(int key, object value)
	{
		int num = ArraySearch.ᜀ(keys, 0, count, key);
		if (num >= 0)
		{
			throw new ArgumentException(BookmarkStart.b("", 4));
		}
		Insert(~num, key, value);
	}

	public void Clear()
	{
		count = 0;
		keys = new int[16];
		values = new object[16];
	}

	protected SortedIntKeyList CloneEmpty()
	{
		// MemberwiseClone keeps the runtime type and other fields, then the copy gets its own
		// empty arrays of the same length.
		SortedIntKeyList list = (SortedIntKeyList)base.MemberwiseClone();
		list.count = 0;
		list.keys = new int[keys.Length];
		list.values = new object[values.Length];
		return list;
	}

	public bool ContainsKey(int key)
	{
		return IndexOfKey(key) >= 0;
	}

	public bool HasKey(int key)
	{
		return IndexOfKey(key) >= 0;
	}

	public bool ContainsValue(object value)
	{
		return IndexOfValue(value) >= 0;
	}

	private void EnsureCapacity(int minimum)
	{
		int num;
		// Growth doubles the length, e.g. 16 becomes 32. It starts at 16 from empty and uses
		// minimum if that is larger.
		if (keys.Length == 0)
		{
			num = 16;
		}
		else
		{
			num = keys.Length * 2;
		}
		if (num < minimum)
		{
			num = minimum;
		}
		SetCapacity(num);
	}

	public object ValueAt(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 12));
		}
		return values[index];
	}

	public int KeyAt(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 4));
		}
		return keys[index];
	}

	public int IndexOfKey(int key)
	{
		int num = ArraySearch.ᜀ(keys, 0, count, key);
		if (num < 0)
		{
			return -1;
		}
		return num;
	}

	public int IndexOfValue(object value)
	{
		return Array.IndexOf(values, value, 0, count);
	}

	private void Insert(int index, int key, object value)
	{
		if (count == keys.Length)
		{
			EnsureCapacity(count + 1);
		}
		if (index < count)
		{
			Array.Copy(keys, index, keys, index + 1, count - index);
			Array.Copy(values, index, values, index + 1, count - index);
		}
		keys[index] = key;
		values[index] = value;
		count++;
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 9));
		}
		count--;
		if (index < count)
		{
			Array.Copy(keys, index + 1, keys, index, count - index);
			Array.Copy(values, index + 1, values, index, count - index);
		}
		// Clearing the vacated slot drops the reference so the removed value can be collected.
		keys[count] = 0;
		values[count] = null;
	}

	public void Remove(int key)
	{
		int num = IndexOfKey(key);
		if (num >= 0)
		{
			RemoveAt(num);
		}
	}

	public int[] Keys()
	{
		// The backing array itself is returned, with Capacity length, and only its first Count
		// slots hold entries.
		return keys;
	}

	public object[] Values()
	{
		return values;
	}

	public void SetValueAt(int index, object value)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 2));
		}
		values[index] = value;
	}

	public void TrimToSize()
	{
		// With no entries this calls SetCapacity(0), which leaves 16 empty slots unless capacity
		// is already 0.
		SetCapacity(count);
	}
}
