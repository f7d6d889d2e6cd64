/*
 * Keeps registered items in an ArrayList and passes itself to a visitor for double dispatch.
 */
using System.Collections;

#pragma warning disable 1591

internal class ItemList : DrawingObject
{
	private ArrayList items = new ArrayList();

	public void Register(Item item)
	{
		items.Add(item);
	}

	public ArrayList GetItems()
	{
		// Returns the internal list itself, so callers' changes alter this object's items.
		return this.items;
	}

	public override void Accept(ShapeVisitor visitor)
	{
		visitor.Visit(this);
	}
}
