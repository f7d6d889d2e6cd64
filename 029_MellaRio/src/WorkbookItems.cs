/*
 * Holds the SheetCursor entries for one CellRangeScanner. Each cursor reaches the scanner's Book
 * through this collection's Scanner field.
 */
using System.Collections;

internal class WorkbookItems : CollectionBase
{
	internal CellRangeScanner Scanner;

	internal WorkbookItems(CellRangeScanner scanner)
	{
		Scanner = scanner;
	}

	public SheetCursor this[int index]
	{
		get
		{
			return (SheetCursor)base.InnerList[index];
		}
	}

	internal void AddItem(SheetCursor item)
	{
		base.InnerList.Add(item);
	}

	internal void AddBytes(byte[] bytes)
	{
		base.InnerList.Add(bytes);
	}

	internal void RemoveItem(SheetCursor item)
	{
		base.InnerList.Remove(item);
	}
}
