/*
 * Wraps an ObjectList in a list typed for strings. The public members take and return string and
 * forward to the inner list, and the explicit IList members cast each object argument to string
 * before calling them. A value that is not a string therefore fails with an InvalidCastException
 * at that cast.
 */
using System;
using System.Collections;


internal class StringList : IList
{
	/// <summary>
	/// Created in the constructor; every operation forwards to it, so the class keeps no other
	/// state.
	/// </summary>
	private ObjectList items;

	public int AddItem(string item)
	{
		return items.Add(item);
	}

	public void AddRange(string[] array)
	{
		// Null is rejected here, before the inner list is touched.
		if (array == null)
		{
			throw new ArgumentNullException("");
		}
		items.AddRange(array);
	}

	public void Clear()
	{
		items.Clear();
	}

	public bool ContainsItem(string item)
	{
		return items.Contains(item);
	}

	public void CopyTo(string[] array, int index)
	{
		items.CopyTo(array, index);
	}

	/// <summary>
	/// Typed enumerator for the public API; non-generic IEnumerable callers get the inner list's
	/// enumerator instead.
	/// </summary>
	public StringListEnumerator GetEnumerator()
	{
		return new StringListEnumerator(this);
	}

	public int IndexOfItem(string item)
	{
		return items.IndexOf(item);
	}

	public void InsertItem(int index, string item)
	{
		items.Insert(index, item);
	}

	public void RemoveItem(string item)
	{
		items.Remove(item);
	}

	public void RemoveAt(int index)
	{
		items.RemoveAt(index);
	}

	void ICollection.CopyTo(Array array, int index)
	{
		items.CopyTo(array, index);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	int IList.Add(object value)
	{
		return AddItem((string)value);
	}

	bool IList.Contains(object value)
	{
		return ContainsItem((string)value);
	}

	int IList.IndexOf(object value)
	{
		return IndexOfItem((string)value);
	}

	void IList.Insert(int index, object value)
	{
		InsertItem(index, (string)value);
	}

	void IList.Remove(object value)
	{
		RemoveItem((string)value);
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	/// <summary>
	/// Always reports not frozen; with IsFixedSize and IsReadOnly also false, the list stays open
	/// to change.
	/// </summary>
	public bool IsFrozen()
	{
		return false;
	}

	public bool IsSynchronized
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// The getter casts the inner element back to string; the setter stores the string as given.
	/// </summary>
	public string this[int index]
	{
		get
		{
			return (string)items.ᜀ(index);
		}
		set
		{
			items.ᜀ(index, value);
		}
	}

	public object SyncRoot
	{
		get
		{
			return items.SyncRoot;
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

	/// <summary>
	/// Routes through the typed indexer, so assigning a non-string fails at the cast.
	/// </summary>
	object IList.this[int index]
	{
		get
		{
			return this[index];
		}
		set
		{
			this[index] = (string)value;
		}
	}

	public StringList()
	{
		items = new ObjectList();
	}
}
