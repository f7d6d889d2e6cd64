/*
 * Holds CellEntry6 items in the order they were added and casts them on read.
 */
using System.Collections;

internal class StyleCollection2 : CollectionBase
{
	public CellEntry6 this[int index]
	{
		get
		{
			return (CellEntry6)InnerList[index];
		}
	}

	internal void AddStyle(CellEntry6 A_0)
	{
		CellEntry6 item = A_0;
		InnerList.Add(item);
	}
}
