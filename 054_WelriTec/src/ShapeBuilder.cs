/*
 * Collects the input for one outline, as geometry paths, image bytes with bounds, or a composite
 * shape, and builds a PageContent from it the first time Page is read. The mode field records
 * which setter was used. Switching modes clears paths and image data, while repeated SetContent or
 * SetDrawing calls in the same mode add up paths. BuildPage turns the input into a ChainResult and
 * takes its first chain as the page, tracing contours only when no image data is held. If building
 * throws, the page falls back to the bounds of the input shapes and a warning goes to the parent.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using LanvoDex.General.Paper.Base;

internal class ShapeBuilder
{
	private ListNumberStyle mode;
	private byte[] imageData;
	private RectangleF bounds;
	private CompositeShape shapes;
	private ChainResult chain;
	private PageContent page;
	private readonly ShapeParent parent;
	private readonly ArrayList paths = new ArrayList();

	internal ShapeBuilder(ShapeParent parent)
	{
		this.parent = parent;
	}

	internal void SetContent(GeometryHelper3 path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 4));
		}
		if (mode != ListNumberStyle.Content)
		{
			paths.Clear();
			imageData = null;
			mode = ListNumberStyle.Content;
		}
		AddPath(path);
	}

	/// <summary>
	/// Unlike the other setters, this keeps paths added earlier, and BuildFromImage tries those
	/// paths first; an empty area is rejected as well.
	/// </summary>
	internal void SetImageData(byte[] data, RectangleF area)
	{
		if (data == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 7));
		}
		if (area.IsEmpty)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 7));
		}
		mode = ListNumberStyle.Image;
		imageData = data;
		bounds = area;
	}

	internal void SetDrawing(GeometryHelper3 path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 3));
		}
		if (mode != ListNumberStyle.Drawing)
		{
			paths.Clear();
			imageData = null;
			mode = ListNumberStyle.Drawing;
		}
		AddPath(path);
	}

	internal void SetShapes(CompositeShape composite, RectangleF area)
	{
		if (composite == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 10));
		}
		// Clears unconditionally, so the composite replaces any earlier input.
		paths.Clear();
		imageData = null;
		mode = ListNumberStyle.Shapes;
		shapes = composite;
		bounds = area;
	}

	/// <summary>
	/// Null content gives an empty composite; otherwise the composite holds one path built from the
	/// content, carrying a highlight with width 0.1.
	/// </summary>
	internal static CompositeShape CreateShapeFromPage(PageContent content)
	{
		CompositeShape result = new CompositeShape();
		if (content == null)
		{
			return result;
		}
		GeometryHelper3 path = GeometryHelper3.__n454f63ac30c8322997ef025e(content.rrj(), true);
		path.__n454f63ac30c8322997ef025e(new Highlight(ArgbColor.__n2fca346db656187102ce806a, 0.1f));
		result.__n454f63ac30c8322997ef025e((IShapeElement)path);
		return result;
	}

	/// <summary>
	/// Built once and cached, so setter calls made after the first read do not change the returned
	/// page.
	/// </summary>
	internal PageContent Page
	{
		get
		{
			if (page == null)
			{
				BuildPage();
			}
			return page;
		}
	}

	private void AddPath(GeometryHelper3 path)
	{
		paths.Add(path);
	}

	private void BuildPage()
	{
		try
		{
			switch (mode)
			{
			case ListNumberStyle.Content:
				BuildChainFromPaths();
				break;
			case ListNumberStyle.Image:
				BuildFromImage();
				break;
			case ListNumberStyle.Drawing:
				BuildChainFromPaths();
				break;
			case ListNumberStyle.Shapes:
				BuildFromShapes();
				break;
			default:
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 18));
			}
			// With no paths added, BuildChainFromPaths leaves chain null, so an empty ChainResult
			// is used instead.
			if (chain == null)
			{
				chain = new ChainResult();
			}
			page = PolygonClipper2.FirstChain(chain);
			// Image data is non-null only in Image mode, so tracing runs for Content, Drawing and
			// Shapes input.
			if (imageData == null)
			{
				ContourTracer.Trace(page);
			}
		}
		catch
		{
			// The fallback page uses the bounds of the shapes for the current mode.
			page = new PageContent(GetBounds());
			parent.__n5feceb66ffc86f38d952786c((WarningTypeCore)2, (WarningSourceCore)1, BookmarkStart.b("", 18));
		}
	}

	private void BuildChainFromPaths()
	{
		GeometryHelper3[] items = Paths;
		for (int i = 0; i < items.Length; i++)
		{
			// Each path gets its own chain: the first one seeds chain and later ones are merged
			// into it through pge.
			ChainResult part = PathWrapBuilder.Create(items[i]);
			if (chain == null)
			{
				chain = new ChainResult(part);
			}
			else
			{
				chain.pge(part);
			}
		}
	}

	private void BuildFromImage()
	{
		// Paths left from an earlier Content or Drawing call win if they produce a non-empty
		// chain, and the image is then ignored.
		if (paths.Count != 0)
		{
			BuildChainFromPaths();
			if (chain != null && chain.pge() != 0)
			{
				return;
			}
		}
		chain = PictureFactory.ljl(imageData, bounds);
		// When the image yields an empty chain, the bounds rectangle becomes the outline.
		if (chain.pge() == 0)
		{
			BuildFromBounds();
		}
	}

	private void BuildFromBounds()
	{
		// Corners run top-left, top-right, bottom-right, bottom-left: bounds (0,0,10,5) give
		// (0,0), (10,0), (10,5), (0,5).
		PointF[] corners = new PointF[4];
		corners[0] = new PointF(bounds.Left, bounds.Top);
		corners[1] = new PointF(bounds.Right, bounds.Top);
		corners[2] = new PointF(bounds.Right, bounds.Bottom);
		corners[3] = new PointF(bounds.Left, bounds.Bottom);
		chain = new ChainResult(new PageContent(corners));
	}

	private void BuildFromShapes()
	{
		chain = ShapeLayout.jyn(shapes, bounds);
	}

	private RectangleF GetBounds()
	{
		CompositeShape composite = GetShapes();
		BoundsCalculator calculator = new BoundsCalculator();
		return calculator.__nf5ca38f748a1d6eaf726b8a4((IShapeElement)composite);
	}

	private CompositeShape GetShapes()
	{
		switch (mode)
		{
		case ListNumberStyle.Content:
			return CreatePathShapes();
		case ListNumberStyle.Image:
			return CreateImageShape();
		case ListNumberStyle.Drawing:
			return CreatePathShapes();
		case ListNumberStyle.Shapes:
			return shapes;
		default:
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 6));
		}
	}

	private CompositeShape CreatePathShapes()
	{
		CompositeShape result = new CompositeShape();
		result.__n454f63ac30c8322997ef025e((IShapeElement[])Paths);
		return result;
	}

	private CompositeShape CreateImageShape()
	{
		CompositeShape result = new CompositeShape();
		result.__n454f63ac30c8322997ef025e((IShapeElement)new EmbeddedImageShape(new PointF(bounds.Left, bounds.Top), new SizeF(bounds.Width, bounds.Height), imageData));
		return result;
	}

	/// <summary>
	/// Each read returns a new array copied from the list.
	/// </summary>
	private GeometryHelper3[] Paths
	{
		get
		{
			return (GeometryHelper3[])paths.ToArray(typeof(GeometryHelper3));
		}
	}
}
