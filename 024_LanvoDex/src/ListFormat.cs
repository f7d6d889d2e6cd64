/*
 * Holds a list's type and label and collects its items in a hashtable keyed by each item's sme()
 * value.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System.Collections;

internal class ListFormat
{
	private ListType kind;

	private string label;

	private Hashtable items = new Hashtable();

	public ListType Kind
	{
		get
		{
			return kind;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
	}

	public ListFormat(ListType A_0, string A_1)
	{
		kind = A_0;
		label = A_1;
	}

	public void AddItem(ListItem2 A_0)
	{
		// Indexer assignment replaces an item whose key is already present rather than throwing.
		items[A_0.sme()] = A_0;
	}
}
