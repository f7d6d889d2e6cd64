/*
 * Collects items in insertion order and passes itself to a visitor, which reads them through
 * Items.
 */
using System.Collections;

internal class ItemList : ShapeElement
{
	private ArrayList items;

	public ItemList()
	{
		items = new ArrayList();
	}

	public void Add(Item A_0)
	{
		items.Add(A_0);
	}

	public ArrayList Items
	{
		get
		{
			return items;
		}
	}

	/// <summary>
	/// Calls the visitor's overload for ItemList.
	/// </summary>
	public override void Accept(IVisitor A_0)
	{
		A_0.Visit(this);
	}
}
