/*
 * Keeps an ordered list of ShapeElement objects behind an untyped ArrayList and exposes a count,
 * indexed get and set, append, removal by position, clearing and enumeration. Clone builds a new
 * collection from the result of adgf on each element, in the same order.
 */
using System;
using System.Collections;

internal class ElementCollection : IEnumerable
{
	private readonly ArrayList items = new ArrayList();

	public int GetCount()
	{
		return items.Count;
	}

	public ShapeElement this[int index]
	{
		get
		{
			// The cast holds because Add and the setter only accept ShapeElement; an index outside
			// 0 to count minus one throws from ArrayList.
			return (ShapeElement)items[index];
		}
		set
		{
			items[index] = value;
		}
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public void Add(ShapeElement element)
	{
		items.Add(element);
	}

	public void RemoveAt(int index)
	{
		items.RemoveAt(index);
	}

	public void Clear()
	{
		items.Clear();
	}

    public ElementCollection Clone()
    {
        ElementCollection result = new ElementCollection();
        IEnumerator enumerator = items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ShapeElement element = (ShapeElement)enumerator.Current;
                // Results are appended in enumeration order, so index i in the clone comes from
                // index i here.
                result.Add(element.adgf());
            }
        }
        finally
        {
            var disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return result;
    }
}
