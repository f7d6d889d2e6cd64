/*
 * A typed collection of CellEntry items built on TokenCollection2. WriteAll and TotalSize both
 * walk the base enumeration in order. WriteAll passes the stream to each entry in turn, and
 * TotalSize adds up each entry's reported size. Both therefore cover exactly the entries present
 * when they are called.
 */
using System;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class RecordList4 : TokenCollection2
{
	public RecordList4(SheetStream sheet)
		: base(sheet)
	{
	}

	public int AddItem(CellEntry entry)
	{
		return Add(entry);
	}

	public void SetItem(int index, CellEntry entry)
	{
		// This calls Insert, not the indexed setter; use Item(index, entry) for the setter path.
		Insert(index, entry);
	}

	public void WriteAll(ChunkedStream stream)
	{
		IEnumerator enumerator = base.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellEntry entry = (CellEntry)enumerator.Current;
				entry.__n5feceb66ffc86f38d952786c(stream);
			}
		}
		finally
		{
			// The enumerator is disposed only when it implements IDisposable, matching what
			// foreach does.
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellEntry Item(int index)
	{
		return bk(index) as CellEntry;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Item(int index, CellEntry entry)
	{
		bk(index, (object)entry);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int TotalSize()
	{
		int num = 0;
		IEnumerator enumerator = base.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellEntry entry = (CellEntry)enumerator.Current;
				// Example: entries reporting 12 and 20 give a total of 32, and an empty list gives
				// 0.
				num += entry.__n6b86b273ff34fce19d6b804e();
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
		return num;
	}
}
