/*
 * Holds an ordered list of PageView entries bound to one ChartView and one ChartSeriesGroup. Each
 * Add creates a PageView with the owner and this collection, sets its alignment from the TrendType
 * (and optionally its text), and appends it. Both the indexer and GetEntry read the same InnerList
 * by position.
 */
using System;
using System.Collections;

internal class EntryCollection3 : CollectionBase, IItemCollection
{

	private ChartSeriesGroup m_source;

	private ChartView m_owner;

	internal EntryCollection3(ChartView view, ChartSeriesGroup source)
	{
		m_owner = view;
		m_source = source;
	}

	internal ChartView Owner
	{
		get { return m_owner; }
	}

	public ChartSeriesGroup Source
	{
		get { return m_source; }
	}

	public CellItem GetSourceView()
	{
		return m_source;
	}

	public ItemBase this[int index]
	{
		get { return (ItemBase)InnerList[index]; }
	}

	internal PageView GetEntry(int index)
	{
		return (PageView)InnerList[index];
	}

	/// <summary>
	/// Returns the index InnerList.Add reports, which is the new entry's position for the indexer
	/// and GetEntry.
	/// </summary>
	public int Add(TrendType type)
	{
		PageView entry = new PageView(m_owner, this);
		entry.SetAlignment(type);
		return InnerList.Add(entry);
	}

	internal IList Items
	{
		get { return InnerList; }
	}

	public int Add(TrendType type, string name)
	{
		PageView entry = new PageView(m_owner, this);
		entry.SetAlignment(type);
		entry.SetText(name);
		return InnerList.Add(entry);
	}

	/// <summary>
	/// Sorts a copy, so the stored order, which the indexes returned by Add refer to, stays
	/// unchanged.
	/// </summary>
	public ArrayList GetSortedEntries()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.AddRange(InnerList);
		LayoutComparer comparer = new LayoutComparer();
		arrayList.Sort(comparer);
		return arrayList;
	}
}
