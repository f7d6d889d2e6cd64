/*
 * Keeps FormatItem objects in a CollectionBase list with typed Add and Remove.
 */
using System.Collections;

internal class FormatItemCollection : CollectionBase
{
	public void Add(FormatItem item)
	{
		base.List.Add(item);
	}

	public void Remove(FormatItem item)
	{
		base.List.Remove(item);
	}
}
