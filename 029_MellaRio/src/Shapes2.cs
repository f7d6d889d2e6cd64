using System.Collections;

/// <summary>
/// Typed list of VisibilityController items that also wraps a ShapeCollection. AddRegion forwards a
/// cell range to that collection and reports Count - 1, which is -1 while the list is empty.
/// </summary>
internal class Shapes2 : CollectionBase
{
	private ShapeCollection shapes;

	internal Shapes2(ShapeCollection collection)
	{
		shapes = collection;
	}

	public int AddRegion(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		shapes.trj(firstRow, 0, firstColumn, 0, lastRow, lastColumn);
		return Count - 1;
	}

	public VisibilityController this[int index]
	{
		get
		{
			return (VisibilityController)base.InnerList[index];
		}
	}

	internal void Add(VisibilityController controller)
	{
		// Working on InnerList directly skips CollectionBase's OnInsert and OnRemove hooks.
		base.InnerList.Add(controller);
	}

	internal void Remove(VisibilityController controller)
	{
		base.InnerList.Remove(controller);
	}
}
