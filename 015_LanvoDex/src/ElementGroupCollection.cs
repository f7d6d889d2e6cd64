/*
 * Typed CollectionBase list of ElementCollection groups. The indexer casts each stored entry back
 * to ElementCollection.
 */
using System.Collections;

internal class ElementGroupCollection : CollectionBase
{
	public void Add(ElementCollection group)
	{
		((IList)base.List).Add(group);
	}

	public ElementCollection this[int index]
	{
		get
		{
			return (ElementCollection)((IList)base.List)[index];
		}
	}
}
