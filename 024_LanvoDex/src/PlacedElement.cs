/*
 * Holds a RenderContext3, a ChartModel and a RectangleF bounds, all set once by the constructor
 * and only read back through the three accessors.
 */
using System.Drawing;

internal class PlacedElement
{
	private readonly RenderContext3 page;

	private readonly ChartModel layout;

	private readonly RectangleF bounds;

	public PlacedElement(RenderContext3 page, ChartModel layout, RectangleF bounds)
	{
		this.page = page;
		this.layout = layout;
		this.bounds = bounds;
	}

	internal RenderContext3 Page()
	{
		return page;
	}

	internal ChartModel Layout()
	{
		return layout;
	}

	internal RectangleF Bounds()
	{
		return bounds;
	}
}
