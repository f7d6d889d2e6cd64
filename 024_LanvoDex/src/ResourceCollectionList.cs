/*
 * A list of ResourceCollection instances, appended in order and cast back when read by index.
 */
using System.Collections;

internal class ResourceCollectionList : CollectionBase
{
	public void Append(ResourceCollection collection)
	{
		List.Add(collection);
	}

	public ResourceCollection this[int index]
	{
		get
		{
			return (ResourceCollection)List[index];
		}
	}

	public ResourceCollectionList()
	{
	}
}
