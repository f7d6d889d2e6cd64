/*
 * Bundles a ChartContext, a ChartBase and a RectangleF, each set once in the constructor into
 * readonly fields and exposed through read-only properties.
 */
using System.Drawing;

internal class ChartModel
{
	private readonly ChartContext element;

	private readonly ChartBase page;

	private readonly RectangleF bounds;

	public ChartModel(ChartContext element, ChartBase page, RectangleF bounds)
	{
		this.element = element;
		this.page = page;
		this.bounds = bounds;
	}

	internal ChartContext Element
	{
		get
		{
			return element;
		}
	}

	internal ChartBase Page
	{
		get
		{
			return page;
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}
}
