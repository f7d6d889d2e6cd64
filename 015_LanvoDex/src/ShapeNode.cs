/*
 * Holds bounds set at construction and a shape list returned as the same object. Accept passes the
 * node to the visitor's Visit.
 */
using System.Collections;
using System.Drawing;

internal class ShapeNode : IListenerRegistry
{
	private RectangleF bounds;

	private ArrayList shapes = new ArrayList();

	public ArrayList GetShapes()
	{
		return shapes;
	}

	public RectangleF GetBounds()
	{
		return bounds;
	}

	public void SetBounds(RectangleF A_0)
	{
		bounds = A_0;
	}

	internal ShapeNode(RectangleF A_0)
	{
		SetBounds(A_0);
	}

	public void Accept(Visitor A_0)
	{
		A_0.Visit(this);
	}
}
