/*
 * Holds IMatrixCloneable items in insertion order, read back by position through a casting
 * indexer.
 */
using System.Collections;

internal class ParsedObjectList : CollectionBase
{
	public void AddItem(IMatrixCloneable item)
	{
		List.Add(item);
	}

	public IMatrixCloneable this[int index]
	{
		get
		{
			return ((IMatrixCloneable)(List[index]));
		}
	}
}
