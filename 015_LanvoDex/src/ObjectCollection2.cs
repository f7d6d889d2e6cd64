/*
 * A typed list of BoundingBox items over CollectionBase; the indexer casts each stored item back.
 */
using System.Collections;

internal class ObjectCollection2 : CollectionBase
{
	public void Add(BoundingBox box)
	{
		List.Add(box);
	}

	public BoundingBox this[int index]
	{
		get
		{
			return (BoundingBox)List[index];
		}
	}
}
