/*
 * Part of a string-keyed AlphabetSource collection; Clone fills a new list by registering each
 * item's wjf() result.
 */
#region Using

using System.Collections.Generic;

#endregion

partial class NodeList : IEnumerable<AlphabetSource>
{
	private NodeList Clone()
	{
		NodeList result = new NodeList();

		foreach (AlphabetSource selectFontRecord in this)
		{
			result.Register(selectFontRecord.wjf());
		}

		return result;
	}

	private Dictionary<string, AlphabetSource> items = new Dictionary<string, AlphabetSource>();
}
