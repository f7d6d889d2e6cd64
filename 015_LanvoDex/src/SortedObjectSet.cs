using System.Collections;

internal class SortedObjectSet : CollectionBase2
{
    private readonly SortedList items;


    /// <summary> Initialises a new instance of the <see cref="T:SortedObjectSet"/> class.
    /// 	</summary>
    public SortedObjectSet()
    {
        items = new SortedList();
    }


    /// <summary> Initialises a new instance of the <see cref="T:SortedObjectSet"/> class.
    /// 	</summary>
    /// <param name="list"> </param>
    private SortedObjectSet(SortedList list)
    {
        items = list;
    }


    /// <param name="value"> </param>
    /// <returns></returns>
    public bool Add(object value)
    {
        object key = KeyHelper.GetKey(value);
        if (items.Contains(key))
        {
            return false;
        }
        items.Add(key, value);
        return true;
    }


    public void Clear()
    {
        items.Clear();
    }


    /// <param name="value"> </param>
    /// <returns></returns>
    public bool Contains(object value)
    {
        return items.Contains(KeyHelper.GetKey(value));
    }


    public IEnumerator GetEnumerator()
    {
        return items.GetValueList().GetEnumerator();
    }


    /// <param name="value"> </param>
    /// <returns></returns>
    public bool Remove(object value)
    {
        value = KeyHelper.GetKey(value);
        if (!items.Contains(value))
        {
            return false;
        }
        items.Remove(value);
        return true;
    }


    public int Count()
    {
        return items.Count;
    }


    /// <returns></returns>
    public static SortedObjectSet CreateEmpty()
    {
        return new SortedObjectSet(new SortedList(AsciiCaseInsensitiveComparer.aara));
    }


    /// <returns></returns>
    public static SortedObjectSet CreateDefault()
    {
        return new SortedObjectSet(new SortedList(OrdinalStringComparer.Instance));
    }
}
