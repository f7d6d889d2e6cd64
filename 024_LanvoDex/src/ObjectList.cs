/*
 * Keeps a set of objects in a dictionary keyed by spr8652.zjf of each object, with the object
 * itself as the value. Adding, testing and removing all go through that key, so distinct objects
 * with equal keys count as one. Enumeration yields the stored objects in the dictionary's own
 * order.
 */
using System.Collections;
internal class ObjectList : spr5257
{
    private readonly IDictionary items;
    public ObjectList()
    {
        items = new Hashtable();
    }

    public ObjectList(int A_0)
    {
        items = new Hashtable(A_0);
    }

    private ObjectList(IDictionary A_0)
    {
        items = A_0;
    }

    public bool Add(object A_0)
    {
        // When the key is already present, the first stored object is kept and this one is
        // dropped.
        object key = spr8652.zjf(A_0);
        if (items.Contains(key))
        {
            return false;
        }
        items.Add(key, A_0);
        return true;
    }

    public void Clear()
    {
        items.Clear();
    }

    public bool Contains(
        object A_0)
    {
        return items.Contains(spr8652.zjf(A_0));
    }

    public IEnumerator GetEnumerator()
    {
        return items.Values.GetEnumerator();
    }

    public bool Remove(object A_0)
    {
        // Any object that yields the same key removes the stored one.
        A_0 = spr8652.zjf(A_0);
        if (!items.Contains(A_0))
        {
            return false;
        }
        items.Remove(A_0);
        return true;
    }

    public int Count()
    {
        return items.Count;
    }

    /// <summary>
    /// Key matching follows the comparer of the dictionary that the factory creates.
    /// </summary>
    public static ObjectList CreateCaseInsensitive()
    {
        return new ObjectList(CollectionFactory.CreateCaseInsensitiveDictionary());
    }
}
