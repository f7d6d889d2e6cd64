/*
 * An element list with a settable anchor. Render maps the anchor to a canvas point and hands that
 * point back to the canvas.
 */
using System.Drawing;

internal class PointLabel : ElementList2
{
	private sprᢆ anchor;

	public PointLabel()
	{
	}

	public PointLabel(sprᢆ anchor)
	{
		this.anchor = anchor;
	}

	internal sprᢆ Anchor
	{
		get
		{
			return anchor;
		}
		set
		{
			anchor = value;
		}
	}

	public void Render(Canvas5 canvas, PathFigure2 figure)
	{
		PointF pt = canvas.ᜀ(anchor);
		canvas.ᜀ(pt);
	}
}
