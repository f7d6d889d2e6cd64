/*
 * Holds a list's kind and label along with its items, which are kept in a hashtable keyed by each
 * item's tdz() value.
 */
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListDefinition
{
	private ListType kind;
	private string label;
	private Hashtable items;
	public ListDefinition(ListType A_0, string A_1)
	{
		this.items = new Hashtable();
		this.kind = A_0;
		this.label = A_1;
	}

	public ListType Kind
	{
		get { return this.kind; }
	}

	public string Label
	{
		get { return this.label; }
	}

	public void AddItem(ListItem2 A_0)
	{
		// If an item with the same key is already present, the new item replaces it.
		this.items[A_0.tdz()] = A_0;
	}
}
