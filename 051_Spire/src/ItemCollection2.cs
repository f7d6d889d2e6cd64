/*
 * Keeps an ArrayList of ExportWriter items that can be reloaded from the owning StreamCollection
 * and searched by key. Every Add clears the sorted flag, so the next BinarySearch first re-sorts
 * with ItemComparer, which orders writers by comparing their Source values through ask.
 */
using System;
using System.Collections;

internal class ItemCollection2 : IEnumerable
{
	private bool sorted;

	private StreamCollection streams;

	private ArrayList items = new ArrayList();

	public ItemCollection2(StreamCollection owner)
	{
		streams = owner;
		streams.Lookup(this);
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public int Add(ExportWriter writer)
	{
		sorted = false;
		return items.Add(writer);
	}

	/// <summary>
	/// Lower-bound search for the first position whose Source compares equal to key. On a hit,
	/// index receives that item's Tag; on a miss, it receives the insertion position. For example,
	/// if ask returns a negative value for all three items, index becomes 3.
	/// </summary>
	public bool BinarySearch(SearchKey key, ref int index)
	{
		if (!sorted)
		{
			SortItems();
		}
		bool result = false;
		int low = 0;
		int high = items.Count - 1;
		while (low <= high)
		{
			int mid = low + high >> 1;
			int cmp = this[mid].Source.ask(key);
			if (cmp >= 0)
			{
				high = mid - 1;
				if (cmp == 0)
				{
					result = true;
					low = mid;
				}
				continue;
			}
			low = mid + 1;
		}
		if (result)
		{
			index = this[low].Tag;
		}
		else
		{
			index = low;
		}
		return result;
	}

	public void CopyFromParent()
	{
		items.Clear();
		IEnumerator enumerator = streams.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ExportWriter writer = (ExportWriter)enumerator.Current;
				Add(writer);
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		// The Add calls in the loop cleared the sorted flag, so sorting here lets the first search
		// skip a re-sort.
		SortItems();
	}

	public void ClearItems()
	{
		items.Clear();
	}

	public void SortItems()
	{
		items.Sort(new ItemComparer());
		sorted = true;
	}

	public ExportWriter this[int index]
	{
		get
		{
			return items[index] as ExportWriter;
		}
		set
		{
			items[index] = value;
		}
	}

	private class ItemComparer : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			return (x as ExportWriter).Source.ask((y as ExportWriter).Source);
		}
	}
}
