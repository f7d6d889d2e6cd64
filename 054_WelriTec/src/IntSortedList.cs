/*
 * Stores object values under int keys in two parallel arrays whose first count slots stay sorted
 * by key, so lookups are binary searches over that prefix. Add and SetItem search first, then
 * Insert shifts the tail right, doubling storage when full; RemoveAt shifts it left. Keys and
 * Values return the backing arrays themselves, unused slots included.
 */
using System;
using System.Diagnostics;
using System.Reflection;

[DebuggerStepThrough]
[DefaultMember("Item")]
internal class IntSortedList
{
	private const int DefaultCapacity = 16;

	private int count;

	private int[] keys;

	private object[] values;

	public IntSortedList()
	{
		keys = new int[16];
		values = new object[16];
	}

	public IntSortedList(int initialCapacity)
	{
		if (initialCapacity < 0)
		{
			throw new ArgumentOutOfRangeException(nameof(initialCapacity));
		}
		keys = new int[initialCapacity];
		values = new object[initialCapacity];
	}

	public int Capacity()
	{
		return keys.Length;
	}

	/// <summary>
	/// A value below count throws; zero, possible only when empty, gives fresh 16-slot arrays
	/// rather than empty ones. Only the live prefix is copied.
	/// </summary>
	public void Capacity(int value)
	{
		if (value != keys.Length)
		{
			if (value < count)
			{
				throw new ArgumentOutOfRangeException("value");
			}
			if (value > 0)
			{
				int[] array = new int[value];
				object[] array2 = new object[value];
				if (count > 0)
				{
					Array.Copy(keys, 0, array, 0, count);
					Array.Copy(values, 0, array2, 0, count);
				}
				keys = array;
				values = array2;
			}
			else
			{
				keys = new int[16];
				values = new object[16];
			}
		}
	}

	public int Count()
	{
		return count;
	}

	public object GetItem(int key)
	{
		int num = IndexOfKey(key);
		if (num < 0)
		{
			return null;
		}
		return values[num];
	}

	public void SetItem(int key, object value)
	{
		// A negative result is the complement of the insertion point, so ~num is the slot that
		// keeps keys sorted.
		int num = ByteArrayUtil.BinarySearchInts(keys, 0, count, key);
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
		int num = ByteArrayUtil.BinarySearchInts(keys, 0, count, key);
		if (num >= 0)
		{
			throw new ArgumentException("key");
		}
		Insert(~num, key, value);
	}

	public void Clear()
	{
		count = 0;
		keys = new int[16];
		values = new object[16];
	}

	protected IntSortedList Clone()
	{
		// The copy keeps capacity but starts empty with its own arrays, so it shares no entries
		// with this list.
		IntSortedList obj = (IntSortedList)MemberwiseClone();
		obj.count = 0;
		obj.keys = new int[keys.Length];
		obj.values = new object[values.Length];
		return obj;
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
		// For example, 16 slots and minimum 17 give 32; 0 slots give 16.
		int num;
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
		Capacity(num);
	}

	public object ValueAt(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException("key");
		}
		return values[index];
	}

	public int KeyAt(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		return keys[index];
	}

	public int IndexOfKey(int key)
	{
		int num = ByteArrayUtil.BinarySearchInts(keys, 0, count, key);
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
		// Growth happens before the shift, so copying to index + 1 always has room.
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
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		if (index < count)
		{
			count--;
			if (index < count)
			{
				Array.Copy(keys, index + 1, keys, index, count - index);
				Array.Copy(values, index + 1, values, index, count - index);
			}
			// Clears the freed last slot so the array stops referencing the removed value.
			keys[count] = 0;
			values[count] = null;
			return;
		}
		throw new ArgumentOutOfRangeException("index");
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
		return keys;
	}

	public object[] Values()
	{
		return values;
	}

	public void SetValue(int index, object value)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		values[index] = value;
	}

	public void TrimToSize()
	{
		// On an empty list this yields 16 slots, not zero.
		Capacity(count);
	}
}
