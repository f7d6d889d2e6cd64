/*
 * Typed CollectionBase wrapper that stores sprᩖ items and casts them back on indexed reads.
 */
using System.Collections;

internal class ElementCollection3 : CollectionBase
{
	public void Add(sprᩖ item)
	{
		List.Add(item);
	}
	public sprᩖ this[int index]
	{
		get
		{
			return (sprᩖ)List[index];
		}
	}
}
