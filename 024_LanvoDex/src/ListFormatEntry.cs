/*
 * Holds a list type and a name, plus a Hashtable of IndexHolder items keyed by their Index.
 */
using System.Collections;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListFormatEntry
{
	private ListType listType;

	private string name;

	private Hashtable items = new Hashtable();

	public ListFormatEntry(ListType listType, string name)
	{
		this.listType = listType;
		this.name = name;
	}

	public ListType ListType()
	{
		return this.listType;
	}

	public string Name()
	{
		return this.name;
	}

	public void RegisterItem(IndexHolder item)
	{
		// An item whose Index is already present replaces the earlier one.
		this.items[item.Index] = item;
	}
}
