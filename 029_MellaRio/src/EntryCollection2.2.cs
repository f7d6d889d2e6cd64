using System;
using System.Collections;

internal class EntryCollection2 : CollectionBase
{
	private CellRangeStyle owner;

	internal CellRangeStyle Owner
	{
		get
		{
			return owner;
		}
	}

	internal EntryCollection2(CellRangeStyle owner)
	{
		this.owner = owner;
	}

	public void RemoveItemAt(int index)
	{
		InnerList.RemoveAt(index);
	}

	public SheetCellState GetItem(int index)
	{
		return (SheetCellState)InnerList[index];
	}

	public SheetCellState this[int depth]
	{
		get
		{
			for (int index = 0; index < InnerList.Count; index++)
			{
				SheetCellState state = (SheetCellState)InnerList[index];
				if (state.Depth == depth)
				{
					return state;
				}
				if (state.Depth > depth)
				{
					SheetCellState inserted = new SheetCellState(this, depth);
					InnerList.Insert(index, inserted);
					return inserted;
				}
			}
			SheetCellState added = new SheetCellState(this, depth);
			InnerList.Add(added);
			return added;
		}
	}

	internal int InsertSorted(SheetCellState item)
	{
		if (InnerList.Count == 0)
		{
			InnerList.Add(item);
			return 0;
		}
		int index = InnerList.Count - 1;
		while (index >= 0)
		{
			SheetCellState state = (SheetCellState)InnerList[index];
			if (state.Depth == item.Depth)
			{
				InnerList[index] = item;
				return index;
			}
			if (state.Depth < item.Depth)
			{
				if (index != InnerList.Count - 1)
				{
					InnerList.Insert(index + 1, item);
					return index + 1;
				}
				InnerList.Add(item);
				return index + 1;
			}
			index--;
		}
		InnerList.Insert(0, item);
		return 0;
	}

	internal void MergeFrom(EntryCollection2 other)
	{
		if (other.InnerList == null || other.InnerList.Count == 0)
		{
			return;
		}
		IEnumerator enumerator = other.InnerList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				SheetCellState source = (SheetCellState)enumerator.Current;
				SheetCellState target = this[source.Depth];
				target.CopyFrom(source);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
