/*
 * Holds ParsedElementList instances in insertion order, read back by position through a casting
 * indexer.
 */
using System.Collections;

internal class ParsedElementListCollection : CollectionBase
{
	public void AddList(ParsedElementList list)
	{
		List.Add(list);
	}

	public ParsedElementList this[int index]
	{
		get
		{
			return ((ParsedElementList)(List[index]));
		}
	}
}
