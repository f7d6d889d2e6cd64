/*
 * Base for elements that paint themselves at a given point and carry an integer drawing order.
 */
using System.Drawing;

internal abstract class DrawableElement
{
	protected DrawableElement()
	{
	}

	internal abstract void Draw(Graphics graphics, PointF location);

	internal int GetOrder()
	{
		return this.layer;
	}

	internal void SetOrder(int value)
	{
		this.layer = value;
	}

	private int layer;
}
