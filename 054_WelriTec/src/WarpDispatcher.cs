/*
 * Routes warping to a point mapper chosen by the guide count, wrapping loose paths in a canvas
 * first.
 */
using System.Collections.Generic;
using System.Drawing;

internal class WarpDispatcher : DrawingVisitor
{
	#region Methods

	internal static DrawingPath[] Warp(DrawingPath[] paths, RectangleF bounds, DrawingSubpath[] guides)
	{
		PathCanvas canvas = new PathCanvas();

		DrawingNode[] nodes = paths;
		canvas.AddRange(nodes);

		return WarpShape(canvas, bounds, guides);
	}

	internal static DrawingPath[] WarpShape(PathCanvas canvas, RectangleF bounds, DrawingSubpath[] guides)
	{
		// An odd number of guide subpaths goes to OddSegmentMapper. An even number goes to
		// RectangleMapper, which maps between guides 0 and 1 as top and bottom.
		if (guides.Length % 2 != 0)
			return new OddSegmentMapper()
			.Map(canvas, bounds, guides);

		return new RectangleMapper()
		.Map(canvas, bounds, guides);
	}

	#endregion Methods
}
