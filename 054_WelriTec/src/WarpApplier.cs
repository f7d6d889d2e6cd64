/*
 * Warps a canvas along guide subpaths. Run copies the source transform onto a new canvas, flattens
 * the source with the given options, and adds the paths that WarpDispatcher maps within the
 * flattened canvas's bounds.
 */
using System.Collections.Generic;

internal class WarpApplier
{
	private PathCanvas canvas;

	private FlatteningOptions options;

	internal static PathCanvas Apply(PathCanvas canvas, DrawingSubpath[] guides, FlatteningOptions options)
	{
		WarpApplier applier = new WarpApplier();
		return applier.Run(canvas, guides, options);
	}

	private PathCanvas Run(PathCanvas source, DrawingSubpath[] guides, FlatteningOptions flatteningOptions)
	{
		canvas = source;
		options = flatteningOptions;

		PathCanvas warped = new PathCanvas();
		// The transform is read here, before WarpPaths replaces canvas with its flattened copy.
		warped.SetTransform(canvas.Transform());

		DrawingNode[] warpedPaths = WarpPaths(guides);

		warped.AddRange(warpedPaths);

		return warped;
	}

	private DrawingPath[] WarpPaths(DrawingSubpath[] guides)
	{
		canvas = OutlineFlattener.Flatten(canvas, true, options);
		return WarpDispatcher.WarpShape(canvas, CanvasMetrics.GetBounds(canvas), guides);
	}
}
