/*
 * Collection of selectors that is itself a selector: each added item is wrapped with its insertion
 * position, its text form joins the items' text with no separator, and enumeration walks the list
 * alwj in insertion order.
 */
using System.Collections.Generic;

internal partial class ValueCollection : Selector, IEnumerable<Selector>
{
	public void AddItem(Selector item)
	{
		// The position is the count before adding, so the first item gets 0, the second 1.
		alwj.Add(new IndexedSelector(item, alwj.Count));
	}

	public int Count()
	{
		return alwj.Count;
	}

	public override string ToString()
	{
		// No separator is placed between items; an empty collection gives an empty string.
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		using (List<Selector>.Enumerator enumerator = alwj.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Selector current = enumerator.Current;
				stringBuilder.Append(current.ToString());
			}
		}
		return stringBuilder.ToString();
	}

	public override SourceType Source()
	{
		return SourceType.Custom;
	}

	public IEnumerator<Selector> GetEnumerator()
	{
		return alwj.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
