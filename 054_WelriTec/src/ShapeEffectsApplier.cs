/*
 * Collects what a shape should be wrapped around (stored paths, an image, a canvas or a bare
 * rectangle) and turns it into one outline ShapePath. Each setter records its kind in wrapKind.
 * Switching to a path kind, a canvas or a rectangle clears earlier paths and the image, but
 * SetImage keeps stored paths so they can outline the image. Result builds the outline on its
 * first call and returns the cached one afterwards. If building fails, the result falls back to a
 * rectangle around the content and a minor layout warning is reported.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ShapeEffectsApplier
{
	#region Fields

	private ZoomKind wrapKind;
	private byte[] image;
	private RectangleF bounds;
	private PathCanvas canvas;
	/// <summary>
	/// Outline pieces gathered by the Wrap methods; this stays null when no stored path produced
	/// any.
	/// </summary>
	private WrapPathCollection wrapPaths;
	private ShapePath result;
	private readonly WarningReporter warningReporter;
	private readonly ArrayList paths = new ArrayList();

	#endregion Fields

	#region Constructors

	internal ShapeEffectsApplier(WarningReporter reporter)
	{
		warningReporter = reporter;
	}

	#endregion Constructors

	#region Methods

	internal void SetPath(DrawingPath path)
	{
		if (path == null)
			throw new ArgumentNullException("path");

		// Repeated SetPath calls keep accumulating paths; coming from any other kind first
		// discards earlier paths and the image.
		if (wrapKind != ZoomKind.Value0)
		{
			paths.Clear();
			image = null;
			wrapKind = ZoomKind.Value0;
		}

		StorePath(path);
	}

	internal void SetImage(byte[] imageBytes, RectangleF imageBounds)
	{
		if (imageBytes == null)
			throw new ArgumentNullException("imageBytes");

		if (imageBounds.IsEmpty)
			throw new ArgumentNullException("imageBounds");

		// Paths stored earlier are kept, so WrapImage can prefer them over tracing the image.
		wrapKind = ZoomKind.Value1;
		image = imageBytes;
		bounds = imageBounds;
	}

	internal void AddPath(DrawingPath path)
	{
		if (path == null)
			throw new ArgumentNullException("path");

		if (wrapKind != ZoomKind.Value2)
		{
			paths.Clear();
			image = null;
			wrapKind = ZoomKind.Value2;
		}

		StorePath(path);
	}

	internal void SetCanvas(PathCanvas shapeCanvas, RectangleF area)
	{
		if (shapeCanvas == null)
			throw new ArgumentNullException("canvas");

		paths.Clear();
		image = null;
		wrapKind = ZoomKind.Value3;
		canvas = shapeCanvas;
		bounds = area;
	}

	internal void SetBounds(RectangleF area)
	{
		paths.Clear();
		image = null;
		canvas = null;
		wrapKind = ZoomKind.Value4;
		bounds = area;
	}

	internal static PathCanvas CreateOutlineShape(ShapePath shapePath)
	{
		PathCanvas outline = new PathCanvas();
		// A null outline yields an empty canvas; otherwise its points become one closed polygon
		// drawn with the outline stroke.
		if (shapePath == null)
			return outline;

		DrawingPath path = DrawingPath.CreatePolygon(shapePath.GetPoints(), true);
		path.SetStroke(new StrokeStyle(LineColor.Outline, 0.1f));
		outline.Add(path);
		return outline;
	}

	internal ShapePath Result()
	{
		if (result == null)
			BuildResult();

		return result;
	}

	internal bool HasContent()
	{
		// A non-empty rectangle alone counts as content, matching the rectangle kind.
		return paths.Count > 0 || image != null || canvas != null || !bounds.IsEmpty;
	}

	private void StorePath(DrawingPath path)
	{
		paths.Add(path);
	}

	private void BuildResult()
	{
		try
		{
			switch (wrapKind)
			{
				case ZoomKind.Value0:
					WrapPaths();
					break;

				case ZoomKind.Value1:
					WrapImage();
					break;

				case ZoomKind.Value2:
					WrapPaths();
					break;

				case ZoomKind.Value3:
					WrapCanvas();
					break;

				case ZoomKind.Value4:
					WrapRectangle();
					break;

				default:
					throw new ArgumentOutOfRangeException("WhatToWrap");
			}

			// With no stored paths, WrapPaths leaves this null, so an empty collection is outlined
			// instead.
			if (wrapPaths == null)
				wrapPaths = new WrapPathCollection();

			result = WrapPathHelper.BuildOutline(wrapPaths);

			// Smoothing is skipped whenever an image is set, even when its outline came from
			// stored paths.
			if (image == null)
				ShapePathSmoother.Smooth(result);
		}
		catch
		{
			// Any exception from wrapping, outlining or smoothing lands here, and the result
			// becomes the bounding rectangle of the content.
			result = new ShapePath(GetFallbackBounds());
			warningReporter.Warn(WarningCategory.Layout, WarningLevel.Minor, "Tight wrapping error. Using square instead.");
		}
	}

	private void WrapPaths()
	{
		foreach (DrawingPath path in GetPaths())
		{
			WrapPathCollection pathOutline = PathWrapBuilder.FromPath(path);
			if (wrapPaths == null)
				wrapPaths = new WrapPathCollection(pathOutline);
			else
				wrapPaths.Append(pathOutline);
		}
	}

	private void WrapImage()
	{
		// Stored paths win when they yield at least one outline piece. Otherwise the image is
		// traced, and if tracing finds nothing, the image rectangle itself is used.
		if (paths.Count != 0)
		{
			WrapPaths();
			if (wrapPaths != null && wrapPaths.Count() != 0)
				return;
		}

		wrapPaths = ImageWrapBuilder.FromImage(image, bounds);
		if (wrapPaths.Count() == 0)
			WrapImageBounds();
	}

	private void WrapImageBounds()
	{
		wrapPaths = new WrapPathCollection(new ShapePath(new PointF[]
		{
			new PointF(bounds.Left, bounds.Top),
			new PointF(bounds.Right, bounds.Top),
			new PointF(bounds.Right, bounds.Bottom),
			new PointF(bounds.Left, bounds.Bottom)
		}));
	}

	private void WrapCanvas()
	{
		wrapPaths = CanvasWrapBuilder.FromCanvas(canvas, bounds);
	}

	private void WrapRectangle()
	{
		wrapPaths = new WrapPathCollection(new ShapePath(bounds));
	}

	private RectangleF GetFallbackBounds()
	{
		// The rectangle kind has no content canvas, so its own bounds serve as the fallback.
		if (wrapKind == ZoomKind.Value4)
			return bounds;

		PathCanvas content = GetContentCanvas();
		return new BoundsCalculator().GetBounds(content);
	}

	private PathCanvas GetContentCanvas()
	{
		switch (wrapKind)
		{
			case ZoomKind.Value1:
				return GetImageCanvas();

			case ZoomKind.Value0:
			case ZoomKind.Value2:
				return GetPathsCanvas();

			case ZoomKind.Value3:
				return canvas;

			default:
				throw new ArgumentOutOfRangeException("WhatToWrap");
		}
	}

	private PathCanvas GetPathsCanvas()
	{
		PathCanvas pathsCanvas = new PathCanvas();
		DrawingNode[] nodes = GetPaths();
		pathsCanvas.AddRange(nodes);
		return pathsCanvas;
	}

	private PathCanvas GetImageCanvas()
	{
		PathCanvas imageCanvas = new PathCanvas();
		// Represents the image as a node placed at the image bounds so the bounds calculator can
		// measure it.
		imageCanvas.Add(new ImageNode(new PointF(bounds.Left, bounds.Top), new SizeF(bounds.Width, bounds.Height), image));
		return imageCanvas;
	}

	private DrawingPath[] GetPaths()
	{
		return (DrawingPath[])paths.ToArray(typeof(DrawingPath));
	}

	#endregion Methods
}
