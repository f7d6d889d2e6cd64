/*
 * Collects QuadPoints in insertion order and passes itself to the visitor's Enter method when
 * accepted.
 */
using System.Collections;

internal class ElementList4 : sprᯩ
{
	private ArrayList items = new ArrayList();

	public ElementList4()
	{
	}

	public void Add(QuadPoints quad)
	{
		items.Add(quad);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArrayList Items()
	{
		return items;
	}

	public override void Accept(sprẸ visitor)
	{
		visitor.Enter(this);
	}
}
