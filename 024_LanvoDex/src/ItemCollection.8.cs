/*
 * Stores items in an untyped list and passes itself to a visitor.
 */
using System.Collections;

internal class ItemCollection : ChartElement
{
	private System.Collections.ArrayList items;

	public ItemCollection()
	{
		items = new System.Collections.ArrayList();
	}

	public void AddItem(Item obj)
	{
		items.Add(obj);
	}

	/// <summary>
	/// Returns the stored list itself, not a copy.
	/// </summary>
	public System.Collections.ArrayList Items()
	{
		return items;
	}

	public override void Accept(IItemVisitor visitor)
	{
		visitor.Visit(this);
	}
}
