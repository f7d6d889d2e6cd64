/*
 * Holds ObjectProtection items in the inner list. InsertSpan passes the row and column bounds to
 * the context's tov, with 0 as the second and fourth arguments, and returns Count - 1.
 */
using System.Collections;

internal class SpanCollection : CollectionBase
{
	private SheetContext2 context;

	internal SpanCollection(SheetContext2 context)
	{
		this.context = context;
	}

	public int InsertSpan(int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		context.tov(firstRow, 0, lastRow, 0, firstColumn, lastColumn);
		return Count - 1;
	}

	public ObjectProtection this[int index]
	{
		get
		{
			return (ObjectProtection)InnerList[index];
		}
	}

	internal void AddItem(ObjectProtection item)
	{
		InnerList.Add(item);
	}

	internal void RemoveItem(ObjectProtection item)
	{
		InnerList.Remove(item);
	}
}
