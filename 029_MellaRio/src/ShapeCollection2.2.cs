/*
 * Holds ViewOptions items in insertion order and casts them on read.
 */
using System.Collections;

internal class ShapeCollection2 : CollectionBase
{
	internal ShapeCollection2()
	{
	}

	internal int AddItem(ViewOptions A_0)
	{
		ViewOptions item = A_0;
		InnerList.Add(item);
		// The new item's index, for example 0 for the first item.
		return InnerList.Count - 1;
	}

	public ViewOptions this[int index]
	{
		get
		{
			return (ViewOptions)InnerList[index];
		}
	}
}
