/*
 * Holds the WorkbookSerializer items that WriteAll writes to a stream, in list order. AppendItem
 * connects each item back to the list, so that an item raising the handler is removed. IndexOfName
 * finds items by SheetName.
 */
using System;

internal class RecordList2: TokenCollection2
{
	
	public RecordList2(SheetStream stream)
	: base(stream)
	{
	}
	
	/// <summary>
	/// Uses reference equality, so only the sender itself is removed. The loop breaks right after
	/// Remove, so enumeration does not continue over the changed list.
	/// </summary>
	private void OnItemDeleted(object sender, EventArgs e)
	{
		if (!(sender is WorkbookSerializer))
		{
			return;
		}
		foreach (WorkbookSerializer item in this)
		{
			if ((object)item == sender)
			{
				Remove(item);
				break;
			}
		}
	}

	public int AppendItem(WorkbookSerializer item)
	{
		int result = Add(item);
		// Only AppendItem registers the handler; InsertItem adds an item without it.
		this[result].__n5feceb66ffc86f38d952786c(new EventHandler(OnItemDeleted));
		return result;
	}

	public void InsertItem(int index, WorkbookSerializer item)
	{
		Insert(index, item);
	}
	
	/// <summary>
	/// Compares case-sensitively with string.Compare and returns -1 when no SheetName matches.
	/// </summary>
	public int IndexOfName(string name)
	{
		int result = -1;
		for (int i = 0; i < Count; i++)
		{
			if (string.Compare(name, this[i].SheetName) == 0)
			{
				result = i;
				break;
			}
		}
		return result;
	}
	
	public void WriteAll(ChunkedStream stream)
	{
		foreach (WorkbookSerializer item in this)
		{
			item.__n5feceb66ffc86f38d952786c(stream);
		}
	}

	public WorkbookSerializer this[int index]
	{
		get
		{
			return bk(index) as WorkbookSerializer;
		}
		set
		{
			bk(index, value);
		}
	}
}
