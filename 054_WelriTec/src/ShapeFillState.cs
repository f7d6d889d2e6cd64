/*
 * Collects the geometry that text wraps around and turns it into a cached polygon. Callers choose
 * one source: path outlines for Fill or Stroke, image bytes with an area, or a canvas with an
 * area. GetPathData then computes the polygon once through ComputePath. Switching between the Fill
 * and Stroke sources discards collected paths, while SetImageFill keeps them and the image route
 * tries them first. A failure while computing falls back to a rectangle around the source's bounds
 * and records a warning in the render options.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec.Fields.Shape.Ps.Wrapping;
using LanvoDex.General.Paper.Base;

internal class ShapeFillState
{
	private WrapFillType fillType;

	private byte[] imageData;

	private RectangleF bounds;

	private RenderContext canvas;

	private ClipResult clipResult;

	private PolygonPath polygon;

	/// <summary>
	/// Receives the warning when polygon computation fails.
	/// </summary>
	private readonly RenderOptions options;

	/// <summary>
	/// Holds GraphicsPath2 items for the Fill and Stroke sources, including any still present when
	/// the image source is chosen.
	/// </summary>
	private readonly ArrayList paths = new ArrayList();

	internal ShapeFillState(RenderOptions renderOptions)
	{
		options = renderOptions;
	}

	/// <summary>
	/// Repeated calls accumulate paths. Arriving from another source first clears the paths and the
	/// image data.
	/// </summary>
	internal void ApplyGroupFill(GraphicsPath2 path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(ClipboardData.b("뭚筠腮삲븶諴", 13));
		}
		if (fillType != WrapFillType.Fill)
		{
			paths.Clear();
			imageData = null;
			fillType = WrapFillType.Fill;
		}
		AddPath(path);
	}

	internal void SetImageFill(byte[] data, RectangleF area)
	{
		if (data == null)
		{
			throw new ArgumentNullException(ClipboardData.b("墓垆崘泉耠匝吲", 9));
		}
		// An empty area is rejected with the same exception type as null data.
		if (area.IsEmpty)
		{
			throw new ArgumentNullException(ClipboardData.b("墓垆崘泉耠匝吲", 9));
		}
		fillType = WrapFillType.Image;
		imageData = data;
		bounds = area;
	}

	internal void ApplyStrokeFill(GraphicsPath2 path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(ClipboardData.b("罄肆壎堐継璐玒琔", 12));
		}
		if (fillType != WrapFillType.Stroke)
		{
			paths.Clear();
			imageData = null;
			fillType = WrapFillType.Stroke;
		}
		AddPath(path);
	}

	/// <summary>
	/// Unlike the path setters, this clears collected paths on every call before storing the
	/// canvas.
	/// </summary>
	internal void SetCanvasFill(RenderContext context, RectangleF area)
	{
		if (context == null)
		{
			throw new ArgumentNullException(ClipboardData.b("罄肆壎堐継璐玒琕", 8));
		}
		paths.Clear();
		imageData = null;
		fillType = WrapFillType.Canvas;
		canvas = context;
		bounds = area;
	}

	/// <summary>
	/// Draws the polygon points as a single path with a 0.1 stroke. A null polygon yields an empty
	/// context.
	/// </summary>
	internal static RenderContext BuildShape(PolygonPath polygonPath)
	{
		RenderContext context = new RenderContext();
		if (polygonPath == null)
		{
			return context;
		}
		GraphicsPath2 path = GraphicsPath2.__nd6d824abba4afde81129c71d(polygonPath.GetPoints(), true);
		path.__nd6d824abba4afde81129c71d(new StrokeStyle(ArgbColor.__n2fca346db656187102ce806a, 0.1f));
		((IContentGroup)context).__nd6d824abba4afde81129c71d((ShapeElement)path);
		return context;
	}

	/// <summary>
	/// The polygon is computed on the first call and cached. Setters called afterwards do not clear
	/// it, so the source must be set before this is first read.
	/// </summary>
	internal PolygonPath GetPathData()
	{
		if (polygon == null)
		{
			ComputePath();
		}
		return polygon;
	}

	private void AddPath(GraphicsPath2 path)
	{
		paths.Add(path);
	}

	private void ComputePath()
	{
		try
		{
			switch (fillType)
			{
			case WrapFillType.Fill:
				BuildFromPaths();
				break;
			case WrapFillType.Image:
				BuildImageClip();
				break;
			case WrapFillType.Stroke:
				BuildFromPaths();
				break;
			case WrapFillType.Canvas:
				BuildCanvasClip();
				break;
			default:
				throw new ArgumentOutOfRangeException(ClipboardData.b("罄肆壎堐継璐玒琖", 14));
			}
			// A source that produced nothing still yields an empty ClipResult to flatten.
			if (clipResult == null)
			{
				clipResult = new ClipResult();
			}
			polygon = PolygonWrapper.FlattenResult(clipResult);
			// WrapPolygonBuilder runs only when no image data is held; after the setters, that
			// means every source except Image.
			if (imageData == null)
			{
				WrapPolygonBuilder.Generate(polygon);
			}
		}
		catch
		{
			// Falls back to a rectangle built from the bounds of the source's RenderContext.
			polygon = new PolygonPath(GetBounds());
			options.__n5feceb66ffc86f38d952786c(WarningTypeCore.__n843585c2f5bc35b593b048d9, WarningSourceCore.__n84f64f1fff832e17f503c0c3, ClipboardData.b("罄肆壎堐継璐玒写", 14));
		}
	}

	/// <summary>
	/// Builds one outline per path and folds each into clipResult through pax, starting from the
	/// first outline. With no paths, clipResult is left as it was.
	/// </summary>
	private void BuildFromPaths()
	{
		GraphicsPath2[] pathArray = GetPaths();
		for (int i = 0; i < pathArray.Length; i++)
		{
			ClipResult outline = PathOutlineBuilder.Build(pathArray[i]);
			if (clipResult != null)
			{
				clipResult.pax(outline);
			}
			else
			{
				clipResult = new ClipResult(outline);
			}
		}
	}

	/// <summary>
	/// Prefers outlines from paths left over from an earlier Fill or Stroke source when pax() on
	/// the result is nonzero. Otherwise the image-derived result replaces it, and if that is also
	/// zero the plain rectangle of the area is used.
	/// </summary>
	private void BuildImageClip()
	{
		if (paths.Count != 0)
		{
			BuildFromPaths();
			if (clipResult != null && clipResult.pax() != 0)
			{
				return;
			}
		}
		clipResult = ImageBrushFactory.nog(imageData, bounds);
		if (clipResult.pax() == 0)
		{
			BuildRectangleClip();
		}
	}

	/// <summary>
	/// Corners run top-left, top-right, bottom-right, bottom-left, which is clockwise with y
	/// pointing down.
	/// </summary>
	private void BuildRectangleClip()
	{
		PointF[] array = new PointF[4];
		array[0] = new PointF(bounds.Left, bounds.Top);
		array[1] = new PointF(bounds.Right, bounds.Top);
		array[2] = new PointF(bounds.Right, bounds.Bottom);
		array[3] = new PointF(bounds.Left, bounds.Bottom);
		clipResult = new ClipResult(new PolygonPath(array));
	}

	private void BuildCanvasClip()
	{
		clipResult = CanvasGeometryFactory.uog(canvas, bounds);
	}

	private RectangleF GetBounds()
	{
		RenderContext shape = GetRenderContext();
		BoundsCalculator calculator = new BoundsCalculator();
		return calculator.__nf5ca38f748a1d6eaf726b8a4((ShapeElement)shape);
	}

	/// <summary>
	/// Fill and Stroke share the path route. Image becomes a single element built from the area and
	/// the image bytes.
	/// </summary>
	private RenderContext GetRenderContext()
	{
		switch (fillType)
		{
		case WrapFillType.Fill:
		case WrapFillType.Stroke:
			return CreatePathsContext();
		case WrapFillType.Image:
			return CreateImageContext();
		case WrapFillType.Canvas:
			return canvas;
		default:
			throw new ArgumentOutOfRangeException(ClipboardData.b("罄肆壎堐継璐玒昌", 0));
		}
	}

	private RenderContext CreatePathsContext()
	{
		RenderContext context = new RenderContext();
		((IContentGroup)context).__nd6d824abba4afde81129c71d((ShapeElement[])GetPaths());
		return context;
	}

	private RenderContext CreateImageContext()
	{
		RenderContext context = new RenderContext();
		((IContentGroup)context).__nd6d824abba4afde81129c71d((ShapeElement)new BorderSegment(new PointF(bounds.Left, bounds.Top), new SizeF(bounds.Width, bounds.Height), imageData));
		return context;
	}

	private GraphicsPath2[] GetPaths()
	{
		return (GraphicsPath2[])paths.ToArray(typeof(GraphicsPath2));
	}
}
