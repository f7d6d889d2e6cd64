/*
 * Collects outline point lists for a tree of drawing elements by visiting it. VisitContent pushes
 * a frame holding the element's transform and optional clip. The leaf visits turn shapes, canvases
 * and polygons into point lists, which AddRectangles clips and transforms, and VisitBlock pops the
 * frame again. BuildLayout keeps every list separately within page bounds, while MeasureLayout
 * merges them by union and returns their bounds. Each static entry point uses a fresh visitor, and
 * Run resets the result and frame stack before traversal.
 */
using System.Collections;
using System.Drawing;

internal class LayoutBoundsVisitor : ElementVisitor
{
	/// <summary>
	/// When set, lists are merged with Union instead of Add, image brushes are not turned into
	/// regions, and an empty block contributes the origin as a point.
	/// </summary>
	private bool inNestedBlock;
	private LayoutRectangles rootLayout;
	private RectangleF pageBounds;
	private ArrayList layoutStack;

	internal static LayoutRectangles BuildLayout(DrawingElement element, RectangleF bounds)
	{
		LayoutBoundsVisitor visitor = new LayoutBoundsVisitor();
		return visitor.Run(element, bounds);
	}

	internal static RectangleF MeasureLayout(DrawingElement element)
	{
		LayoutBoundsVisitor visitor = new LayoutBoundsVisitor();
		// Empty bounds are enough here because pageBounds is only read for image regions, which
		// this mode skips.
		visitor.inNestedBlock = true;
		LayoutRectangles rectangles = visitor.Run(element, RectangleF.Empty);
		return rectangles.GetBounds();
	}

	public override void VisitContent(DrawingElement element)
	{
		LayoutFrame frame = new LayoutFrame(element.Transform);
		if (element.ClipShape != null)
		{
			GeometryCopier copier = new GeometryCopier();
			ShapeNode clip = copier.CloneNode(element.ClipShape, false, false);
			clip.Fill = new DashPattern2(BrushProvider.Default);
			clip.Stroke.Width = 0f;
			LayoutRectangles outline = OutlineBuilder.BuildOutline(clip);
			// Only the first outline list becomes the clip; an empty outline leaves the frame
			// unclipped.
			frame.Clip = outline.Count > 0 ? outline.GetItem(0) : null;
		}
		layoutStack.Add(frame);
	}

	public override void VisitBlock(DrawingElement element)
	{
		// The origin point is added before the pop, so the innermost frame's clip and transforms
		// still apply to it.
		if (inNestedBlock && ((ElementContainer)element).ChildCount == 0)
		{
			PointF[] points = new PointF[1];
			points[0] = PointF.Empty;
			AddRectangles(new LayoutRectangles(new PointFList(points)));
		}
		layoutStack.RemoveAt(layoutStack.Count - 1);
	}

	public override void VisitBlockElement(ShapeNode shape)
	{
		LayoutRectangles rectangles = GetShapeRectangles(shape);
		AddRectangles(rectangles);
	}

	public override void VisitRange(EmfCanvas canvas)
	{
		LayoutRectangles rectangles = GetCanvasRectangles(canvas);
		AddRectangles(rectangles);
	}

	public override void VisitPolygon(IPolygonSource polygon)
	{
		LayoutRectangles rectangles = new LayoutRectangles(new PointFList(polygon.GetPoints()));
		AddRectangles(rectangles);
	}

	private void AddRectangles(LayoutRectangles rectangles)
	{
		// The clip is applied once to the whole set, before any transform, so it acts on the
		// untransformed leaf points.
		ApplyClip(rectangles);
		for (int i = 0; i < rectangles.Count; i++)
		{
			ApplyTransform(rectangles.GetItem(i));
			if (!inNestedBlock)
				rootLayout.Add(rectangles.GetItem(i));
			else
				rootLayout.Union(rectangles.GetItem(i));
		}
	}

	private LayoutRectangles Run(DrawingElement element, RectangleF bounds)
	{
		pageBounds = bounds;
		rootLayout = new LayoutRectangles();
		layoutStack = new ArrayList();
		((VisitableElement)element).Accept(this);
		return rootLayout;
	}

	private LayoutRectangles GetShapeRectangles(ShapeNode shape)
	{
		LayoutRectangles rectangles = null;
		if (!inNestedBlock)
			rectangles = GetImageRectangles(shape);
		if (rectangles == null)
			rectangles = OutlineBuilder.BuildOutline(shape);
		return rectangles;
	}

	/// <summary>
	/// Returns null unless the shape has no stroke and an image brush, so GetShapeRectangles falls
	/// back to the geometric outline.
	/// </summary>
	private LayoutRectangles GetImageRectangles(ShapeNode shape)
	{
		if (shape.Stroke != null)
			return null;

		ImageSource image = shape.Brush as ImageSource;
		if (image == null)
			return null;

		return RegionBuilder.Build(image.Image, pageBounds);
	}

	private void ApplyClip(LayoutRectangles rectangles)
	{
		// The stack must be non-empty: a leaf visited outside any content frame fails on index -1.
		LayoutFrame frame = (LayoutFrame)layoutStack[layoutStack.Count - 1];
		if (frame.Clip != null)
			rectangles.Intersect(frame.Clip);
	}

	private void ApplyTransform(PointFList points)
	{
		// Walks from the innermost frame outward, so nested transforms are applied before their
		// parents'.
		for (int i = layoutStack.Count - 1; i >= 0; i--)
		{
			LayoutFrame frame = (LayoutFrame)layoutStack[i];
			TransformBuilder transform = frame.Transform != null ? frame.Transform : null;
			if (transform != null)
				points.Transform(transform);
		}
	}

	private static LayoutRectangles GetCanvasRectangles(EmfCanvas canvas)
	{
		return RegionBuilder.Build(canvas.Picture, canvas.Bounds);
	}

	public LayoutBoundsVisitor()
	{
	}
}
