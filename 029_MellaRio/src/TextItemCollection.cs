/*
 * Keeps an ordered list of ChartSeries5 items for one SheetRegion, with positional insert, append
 * and name lookup. AddRange appends copies rather than the source objects: each copy is a new
 * ChartSeries5 tied to this collection and filled by CopyFrom. Name lookups compare names exactly,
 * including case.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class TextItemCollection : CollectionBase
{
	private SheetRegion region;


	internal TextItemCollection(SheetRegion owner)
	{
		region = owner;
	}


	internal void InsertItem(int index, ChartSeries5 item)
	{
		InnerList.Insert(index, item);
	}


	internal void AddRange(TextItemCollection source)
	{
		for (int i = 0; i < source.Count; i++)
		{
			ChartSeries5 item = source.Item(i);
			ChartSeries5 copy = new ChartSeries5(this);
			copy.CopyFrom(item);
			InnerList.Add(copy);
		}
	}

	public ChartSeries5 Item(int index)
	{
		return (ChartSeries5)InnerList[index];
	}

	public ChartSeries5 FindItem(string name)
	{
		IEnumerator enumerator;

		enumerator = InnerList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ChartSeries5 item = (ChartSeries5)enumerator.Current;
			if (item.Name() == name)
			{
				return item;
			}
		}
		return null;
	}

	internal int IndexOfName(string name)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			ChartSeries5 item = (ChartSeries5)InnerList[i];
			if (item.Name() == name)
			{
				return i;
			}
		}
		return -1;
	}


	/// <summary>
	/// Returns true at the first item whose Kind is nonzero; an empty collection returns false.
	/// </summary>
	internal bool HasUnsetItems()
	{
		for (int i = 0; i < base.Count; i++)
		{
			if (Item(i).Kind() != 0)
			{
				return true;
			}
		}
		return false;
	}

	internal void AddItem(ChartSeries5 item)
	{
		InnerList.Add(item);
	}


	internal SheetRegion ParentSheet()
	{
		return region;
	}
}
