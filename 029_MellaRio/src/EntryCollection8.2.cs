/*
 * Holds chart entries for one owner chart and one source series. Each Add creates a Cursor bound
 * to the owner and to this collection, stores it and returns its list index.
 */
using System;
using System.Collections;
internal class EntryCollection8 : CollectionBase, IEntryCollection
{
	private DataSeries3 source;

	private ChartData owner;

	internal EntryCollection8(ChartData owner, DataSeries3 source)
	{
		this.owner = owner;
		this.source = source;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartData GetOwner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DataSeries3 GetSource()
	{
		return source;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FormulaCell GetSourceView()
	{
		return source;
	}

	public CellRecord6 this[int index]
	{
		get
		{
			return (CellRecord6)InnerList[index];
		}
	}

	internal Cursor GetEntry(int index)
	{
		return (Cursor)InnerList[index];
	}

	public int Add(MarkerKind2 kind)
	{
		Cursor value = new Cursor(owner, this);
		value.SetKind(kind);
		return InnerList.Add(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal IList GetInnerList()
	{
		return InnerList;
	}

	public int Add(MarkerKind2 kind, string text)
	{
		// Works like the one-argument Add, except that the new cursor also gets its text before it
		// is stored.
		Cursor cursor = new Cursor(owner, this);
		cursor.SetKind(kind);
		cursor.SetText(text);
		return InnerList.Add(cursor);
	}

	public ArrayList GetSortedEntries()
	{
		// Sorts a copy with EntryComparer, so the stored order of InnerList, and the indexes
		// returned by Add, stay unchanged.
		ArrayList arrayList = new ArrayList();
		arrayList.AddRange(InnerList);
		EntryComparer value = new EntryComparer();
		arrayList.Sort(value);
		return arrayList;
	}
}
