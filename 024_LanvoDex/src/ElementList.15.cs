/*
 * Collects elements in insertion order and, when visited, hands the whole list to the visitor's
 * list method.
 */
using System.Collections;

internal class ElementList : ElementBase
{
	private ArrayList items;

	public ElementList()
	{
		this.items = new ArrayList();
	}

	public void AddItem(Element element)
	{
		this.items.Add(element);
	}

	public ArrayList GetItems()
	{
		// Returns the stored list itself rather than a copy.
		return this.items;
	}

	public override void Accept(ElementVisitor visitor)
	{
		visitor.VisitElementList(this);
	}
}
