/*
 * Holds a set of objects in a dictionary. Each item is stored as the value under the key that
 * spr᳥.ᜀ returns for it. Add, Contains and Remove all compute that same key, and Add returns false
 * without replacing anything when the key is already present. Enumeration yields the stored items,
 * not the keys.
 */
using System.Collections;

internal class ObjectSet : IEnumerableWrapper
{
	private readonly IDictionary items;

	public ObjectSet()
	{
		items = new Hashtable();
	}

	public ObjectSet(int A_0)
	{
		items = new Hashtable(A_0);
	}

	private ObjectSet(IDictionary A_0)
	{
		items = A_0;
	}

	public bool Add(object A_0)
	{
		// Contains is checked first because IDictionary.Add throws on a duplicate key; this turns
		// that case into a false return.
		object key = spr᳥.ᜀ(A_0);
		if (items.Contains(key))
		{
			return false;
		}
		items.Add(key, A_0);
		return true;
	}

	bool IEnumerableWrapper.ᜀ(object A_0)
	{
		return this.Add(A_0);
	}

	public void Clear()
	{
		items.Clear();
	}

	public bool Contains(object A_0)
	{
		return items.Contains(spr᳥.ᜀ(A_0));
	}

	public IEnumerator GetEnumerator()
	{
		return items.Values.GetEnumerator();
	}

	public bool Remove(object A_0)
	{
		A_0 = spr᳥.ᜀ(A_0);
		if (!items.Contains(A_0))
		{
			return false;
		}
		items.Remove(A_0);
		return true;
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	int IEnumerableWrapper.ᜀ()
	{
		return this.Count;
	}

	public static ObjectSet Create()
	{
		// Unlike the public constructors, which build a plain Hashtable, Create uses the table
		// from sprẏ.CreateCaseInsensitiveTable as its store.
		return new ObjectSet(sprẏ.CreateCaseInsensitiveTable());
	}
}
