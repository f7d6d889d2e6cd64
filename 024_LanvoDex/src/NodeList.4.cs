/*
 * Collects BezierPoint items in insertion order, exposes the backing list directly, and passes
 * itself to an ElementVisitor.
 */
using System.Collections;

internal partial class NodeList : IElement
{
	public NodeList()
	{
		aeeh = new ArrayList();
	}

	public void AddItem(BezierPoint A_0)
	{
		aeeh.Add(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArrayList Items()
	{
		return aeeh;
	}

	public override void Accept(ElementVisitor A_0)
	{
		A_0.__n9400f1b21cb527d7fa3d3eab(this);
	}
}
