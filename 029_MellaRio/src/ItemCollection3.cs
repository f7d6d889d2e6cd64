/*
 * A typed CollectionBase list of SheetRecord3 items tied to a ShapeCollection. Its public add and
 * remove go through that shape collection, while AddItem and RemoveItem edit the inner list
 * directly.
 */
using System.Collections;

internal partial class ItemCollection3 : CollectionBase
{
	private ShapeCollection shapes;

	internal ItemCollection3(ShapeCollection shapes)
	{
		this.shapes = shapes;
	}

	public SheetRecord3 this[int index]
	{
		get
		{
			return (SheetRecord3)InnerList[index];
		}
	}
	public int AddEntry(int row, int column, int width, int height)
	{
		shapes.tro(row, 0, column, 0, width, height);
		// Count - 1 is the new entry's index only if the tro call appended to this list.
		return Count - 1;
	}
	public void RemoveEntryAt(int index)
	{
		shapes.Remove(this[index]);
	}
	/// <summary>
	/// Writing to InnerList skips CollectionBase's OnInsert and OnRemove hooks.
	/// </summary>
	internal int AddItem(SheetRecord3 item)
	{
		InnerList.Add(item);
		return Count - 1;
	}
	internal void RemoveItem(SheetRecord3 item)
	{
		InnerList.Remove(item);
	}
}
