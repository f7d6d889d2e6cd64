/*
 * Turns metafile playback calls into a tree of content elements collected under one canvas
 * ContentStream that PageTransform scales to the page size. Each drawing call either adds a
 * finished shape, text run or bitmap at once through AddElement, or, between Initialize and
 * Finish, adds points to currentFigure. FlushPath moves that figure into currentPath, and
 * UpdatePen, UpdateBrush or UpdateStyle commit currentPath to the canvas, or SetClipRegion hands
 * it to the GDI context. The useCurrentPoint flag is fixed at construction from the cache and
 * picks which PathFactory and PathFigure2 builders every shape method uses.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ContentStreamRenderer : MetafileRendererBase
{
	/// <summary>
	/// Target page size; PageTransform divides it by the source bounds to get its scale factors.
	/// </summary>
	private readonly SizeF pageSize;

	private readonly ByteReader reader;

	/// <summary>
	/// True from Initialize until Finish; while set, line and polygon calls add to currentFigure
	/// instead of drawing at once.
	/// </summary>
	private bool inPath;

	/// <summary>
	/// Root stream that AddElement appends to; CreateCanvas replaces it.
	/// </summary>
	private ContentStream canvas;

	/// <summary>
	/// Open figure being built; null until EnsureFigure creates it and again after each FlushPath.
	/// </summary>
	private PathFigure2 currentFigure;

	/// <summary>
	/// Path that collects flushed figures; set to null by CommitPath and SetClipRegion.
	/// </summary>
	private ShapePath currentPath;

	/// <summary>
	/// Taken from cache.IsReady once and never changed, so a renderer always uses the same builder
	/// family.
	/// </summary>
	private bool useCurrentPoint;

	internal ContentStreamRenderer(ByteReader reader, SizeF pageSize, bool mode, PageCache cache)
		: base(reader, mode)
	{
		this.reader = reader;
		this.pageSize = pageSize;
		useCurrentPoint = cache.IsReady;
		CreateCanvas();
	}

	internal PointF CurrentPoint
	{
		get
		{
			return ᜏ().ᜂ();
		}
		set
		{
			ᜏ().ᜁ(value);
		}
	}

	internal ContentStream PageTransform
	{
		get
		{
			float scaleX = pageSize.Width / reader.ᜎ().Width;
			float scaleY = pageSize.Height / reader.ᜎ().Height;
			// Example: page 612x792 with source bounds X=10, Y=20, W=306, H=396 gives scale 2 on
			// both axes; the translation prepended below then moves (10,20) to (0,0) before
			// scaling, so (316,416) lands at (612,792).
			canvas.ᜀ(new TransformMatrix2(scaleX, 0f, 0f, scaleY, 0f, 0f));
			canvas.ᜀ().ᜀ(-reader.ᜎ().X, -reader.ᜎ().Y, MatrixOrder.Prepend);
			return canvas;
		}
	}

	internal ContentStream ResetTransform
	{
		get
		{
			// Passing null clears the matrix set by PageTransform.
			canvas.ᜀ((TransformMatrix2)null);
			return canvas;
		}
	}

	public void ResetCanvas()
	{
		CreateCanvas();
	}

	private void CreateCanvas()
	{
		canvas = new ContentStream();
		// The new canvas starts with a rectangle figure of the reader.ᜎ() bounds, so a reset
		// discards every element added so far.
		canvas.ᜀ(ShapePath.FromRectangleFigure(reader.ᜎ()));
	}

	internal override void DrawText(PointF origin, string text, SizeF[] advances, GdiGraphicsMode graphicsMode, float valueX, float valueY)
	{
		GdiContext context = ᜏ().ᜁ();
		// With the UpdateCP flag set in the text alignment, the text is drawn at CurrentPoint, and
		// CurrentPoint is replaced with NameComparer.ᜀ(origin, textSize).
		bool updateCurrentPoint = (context.joa() & GdiTextAlign.UpdateCP) != 0;
		text = EscapeControlChars(text);
		if (advances == null)
		{
			// Without caller advances, widths are measured per code point with zero height.
			advances = MeasureCharacters(text);
		}
		// Example: advances (5,0) and (7,0) sum to (12,0); AddDescent then adds only to the
		// height.
		SizeF textSize = SumSizes(advances);
		SizeF boxSize = AddDescent(textSize);
		if (updateCurrentPoint)
		{
			origin = CurrentPoint;
			CurrentPoint = NameComparer.ᜀ(origin, textSize);
		}
		TransformMatrix2 transform = context.ᜀ(origin, boxSize, graphicsMode, valueX, valueY);
		// The background goes in before the text element so the text is stacked above it in the
		// canvas.
		DrawTextBackground(boxSize, transform);
		AddTextElement(text, advances, transform, graphicsMode, valueX, valueY);
	}

	private string EscapeControlChars(string text)
	{
		StringBuilder builder = new StringBuilder();
		foreach (int codePoint in new CodePointEnumerator(text))
		{
			// Every control code point is replaced by the same PdfNamedAction.b string; other code
			// points are passed to BitMask.ᜂ.
			builder.Append(IsControlChar(codePoint) ? PdfNamedAction.b("", 15) : BitMask.ᜂ(codePoint));
		}
		return builder.ToString();
	}

	private bool IsControlChar(int codePoint)
	{
		// Covers 0–31 and 128–159: tab (9) and 150 are replaced, while 127 and 160 are kept.
		return (codePoint >= 0 && codePoint <= 31) || (codePoint >= 128 && codePoint <= 159);
	}

	private SizeF[] MeasureCharacters(string text)
	{
		ArrayList arrayList = new ArrayList();
		foreach (int codePoint in new CodePointEnumerator(text))
		{
			SizeF size = ᜏ().ᜁ().ᜀ(BitMask.ᜂ(codePoint));
			arrayList.Add(new SizeF(size.Width, 0f));
		}
		return (SizeF[])arrayList.ToArray(typeof(SizeF));
	}

	private SizeF SumSizes(SizeF[] sizes)
	{
		SizeF result = new SizeF(0f, 0f);
		for (int i = 0; i < sizes.Length; i++)
		{
			result += sizes[i];
		}
		return result;
	}

	private SizeF AddDescent(SizeF size)
	{
		return new SizeF(size.Width, size.Height + ᜏ().ᜁ().jny().ᜇ());
	}

	private void AddTextElement(string text, SizeF[] advances, TransformMatrix2 transform, GdiGraphicsMode graphicsMode, float valueX, float valueY)
	{
		GdiContext context = ᜏ().ᜁ();
		ContentStream stream = new ContentStream();
		stream.ᜀ(transform);
		// The element takes two values from the context, an empty colour and a zero origin, so all
		// positioning comes from the stream's matrix.
		FloatingElement element = new FloatingElement(context.jny(), context.jnz(), Color2.Empty2, default(PointF), text, 0f);
		stream.ᜁ(element);
		AddElement(stream);
	}

	private void DrawTextBackground(SizeF size, TransformMatrix2 transform)
	{
		// Returns without drawing when this value is zero.
		if (ᜏ().ᜁ().ᜟ().ᜁ() == 0)
		{
			return;
		}
		ShapePath path = CreateTextBackground(default(PointF), size);
		path.Outline = new BorderSegment(ᜏ().ᜁ().ᜟ());
		path.Children = transform.ᜎ();
		AddElement(path);
	}

	private ShapePath CreateTextBackground(PointF origin, SizeF size)
	{
		// The rectangle's top is raised by a value from the context's jny() object, so with the
		// descent added to the height the box spans from above the origin to below it.
		return ShapePath.FromRectangleFigure(new RectangleF(new PointF(origin.X, origin.Y - ᜏ().ᜁ().jny().ᜃ()), size));
	}

	internal override void DrawDot(PointF point, Color2 color)
	{
		ShapePath path = ShapePath.FromLine(point, point);
		path.Owner = new ElementStyle(color);
		AddShape(path, false, false);
	}

	internal override void AddPoint(PointF point)
	{
		// Outside path mode a single segment from CurrentPoint is stroked at once and no figure is
		// touched.
		if (!inPath)
		{
			ShapePath line = ShapePath.FromLine(CurrentPoint, point);
			AddShape(line, true, false);
			return;
		}
		EnsureFigure();
		PointF[] points = new PointF[2];
		points[0] = CurrentPoint;
		points[1] = point;
		if (useCurrentPoint)
		{
			PathFigure2.ᜁ(ref currentFigure, points);
		}
		else
		{
			currentFigure.ᜃ(points);
		}
	}

	internal override void FillRectangle(RectangleF rect)
	{
		ShapePath path = ShapePath.FromRectangleFigure(rect);
		AddShape(path, true, true);
	}

	internal override void DrawRectangle(RectangleF rect)
	{
		ShapePath path = ShapePath.FromRectangleFigure(rect);
		AddShape(path, false, true);
	}

	internal override void ClipRectangle(RectangleF rect)
	{
		ShapePath path = ShapePath.FromRectangleFigure(rect);
		// The fourth argument swaps a non-null fill brush for a BorderSegment built from the
		// context.
		AddShape(path, false, true, true);
	}

	internal override void DrawPathObject(BitmapInfo info, ElementStyle stroke, sprᾪ fill)
	{
		ShapePath path = new ShapePath();
		for (int i = 0; i < info.ᜁ().Count; i++)
		{
			path.ᜁ(PathFigure2.ᜀ((RectangleF)info.ᜁ()[i]));
		}
		AddStyledShape(path, stroke, fill);
	}

	internal override void DrawPolyline(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		if (inPath)
		{
			EnsureFigure();
			if (useCurrentPoint)
			{
				PathFigure2.ᜁ(ref currentFigure, points);
			}
			else
			{
				currentFigure.ᜃ(points);
			}
			return;
		}
		// Outside path mode the points become a stroked, unfilled open shape.
		ShapePath path = (useCurrentPoint ? PathFactory.ᜀ(points, false) : PathFactory.ᜁ(points, false));
		AddShape(path, true, false);
	}

	internal override void FillPolyline(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		if (inPath)
		{
			if (useCurrentPoint)
			{
				// In current-point mode the figure starts at the first point of the list.
				CurrentPoint = points[0];
				EnsureFigure();
				PathFigure2.ᜀ(ref currentFigure, points);
			}
			else
			{
				EnsureFigure();
				currentFigure.ᜂ(points);
			}
			return;
		}
		ShapePath path = (useCurrentPoint ? PathFactory.ᜀ(points) : PathFactory.ᜁ(points));
		AddShape(path, true, false);
	}

	internal override void DrawPolyPolygon(PointF[][] polygons)
	{
		if (inPath)
		{
			if (useCurrentPoint)
			{
				EnsureFigure();
				for (int i = 0; i < polygons.Length; i++)
				{
					PathFigure2.ᜁ(ref currentFigure, polygons[i]);
				}
			}
			else
			{
				// Without current-point mode each polygon becomes its own figure, flushed open
				// before the next starts.
				for (int j = 0; j < polygons.Length; j++)
				{
					PointF[] polygon = polygons[j];
					EnsureFigure();
					currentFigure.ᜃ(polygon);
					FlushPath(false);
				}
			}
			return;
		}
		ShapePath path = (useCurrentPoint ? PathFactory.ᜀ(polygons, false) : PathFactory.ᜁ(polygons, false));
		AddShape(path, true, false);
	}

	internal override void ClosePolyline(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		// In current-point mode this falls through and draws at once, even in path mode.
		if (inPath && !useCurrentPoint)
		{
			EnsureFigure();
			currentFigure.ᜃ(points);
			FlushPath(true);
			return;
		}
		ShapePath path = (useCurrentPoint ? PathFactory.ᜀ(points, true) : PathFactory.ᜁ(points, true));
		if (useCurrentPoint)
		{
			// Keeps the first figure of the new path as currentFigure.
			currentFigure = (PathFigure2)((sprᮤ)path).ᜀ(0);
		}
		AddShape(path, true, true);
	}

	internal override void FillPolyPolygon(PointF[][] polygons)
	{
		if (polygons.Length <= 0)
		{
			return;
		}
		if (inPath && !useCurrentPoint)
		{
			// Each polygon becomes a separate closed figure in currentPath.
			for (int i = 0; i < polygons.Length; i++)
			{
				PointF[] polygon = polygons[i];
				EnsureFigure();
				currentFigure.ᜃ(polygon);
				FlushPath(true);
			}
			return;
		}
		ShapePath path = (useCurrentPoint ? PathFactory.ᜀ(polygons, true) : PathFactory.ᜁ(polygons, true));
		AddShape(path, true, true);
	}

	internal override void DrawArc(RectangleF rect, PointF start, PointF end)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		ShapePath path = (useCurrentPoint ? PathFactory.ᜅ(rect, start, end) : PathFactory.ᜆ(rect, start, end));
		AddShape(path, true, false);
	}

	internal override void FillEllipse(RectangleF rect)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		ShapePath path = (useCurrentPoint ? PathFactory.ᜀ(rect) : PathFactory.ᜁ(rect));
		AddShape(path, true, true);
	}

	internal override void FillArc(RectangleF rect, PointF start, PointF end)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		ShapePath path = (useCurrentPoint ? PathFactory.ᜂ(rect, start, end) : PathFactory.ᜃ(rect, start, end));
		AddShape(path, true, true);
	}

	internal override void DrawChord(RectangleF rect, PointF start, PointF end)
	{
		ShapePath path = (useCurrentPoint ? PathFactory.ᜀ(rect, start, end) : PathFactory.ᜁ(rect, start, end));
		AddShape(path, true, true);
	}

	internal override void DrawEllipse(RectangleF rect, SizeF corner)
	{
		ShapePath path = (useCurrentPoint ? PathFactory.ᜀ(rect, corner) : PathFactory.ᜁ(rect, corner));
		AddShape(path, true, true);
	}

	internal override void DrawImageData(RectangleF source, RectangleF destination, byte[] data)
	{
		ContentStream stream = new ContentStream();
		PointF location = new PointF(destination.Left, destination.Top);
		SizeF size = new SizeF(destination.Width, destination.Height);
		BitmapElement bitmap = new BitmapElement(location, size, data);
		stream.ᜁ(bitmap);
		stream.ᜀ(ᜏ().ᜁ().ᜌ().ᜉ().ᜎ());
		AddElement(stream);
	}

	internal override void DrawTransformedImage(RectangleF source, RectangleF destination, TransformMatrix2 transform, byte[] data)
	{
		ContentStream stream = new ContentStream();
		PointF location = new PointF(destination.Left, destination.Top);
		SizeF size = new SizeF(destination.Width, destination.Height);
		BitmapElement bitmap = new BitmapElement(location, size, data);
		stream.ᜁ(bitmap);
		stream.ᜀ(ᜏ().ᜁ().ᜌ().ᜉ().ᜎ());
		stream.ᜀ().ᜀ(transform, MatrixOrder.Prepend);
		AddElement(stream);
	}

	private void AddShape(ShapePath path, bool stroke, bool fill)
	{
		AddShape(path, stroke, fill, false);
	}

	private void AddShape(ShapePath path, bool stroke, bool fill, bool useBackground)
	{
		GdiContext context = ᜏ().ᜁ();
		// Stroke uses a copy of the context's jnv() style; fill uses the context's jnw() brush as
		// is.
		ElementStyle style = (stroke ? CopyStyle(context.jnv()) : null);
		sprᾪ brush = (fill ? context.jnw() : null);
		if (useBackground && brush != null)
		{
			brush = new BorderSegment(context.ᜟ());
		}
		AddStyledShape(path, style, brush);
	}

	/// <summary>
	/// Copies fields one by one into a new style built from either ᜌ() or ᜎ(), chosen by whether ᜐ
	/// is nonzero.
	/// </summary>
	public static ElementStyle CopyStyle(ElementStyle source)
	{
		if (source == null)
		{
			return null;
		}
		ElementStyle result = null;
		try
		{
			if (source.ᜐ != 0)
			{
				result = new ElementStyle(source.ᜌ(), source.ᜀ());
			}
			else
			{
				result = new ElementStyle(source.ᜎ(), source.ᜀ());
			}
			if (source.ᜌ() != null)
			{
				result.ᜀ(source.ᜌ());
			}
			result.ᜀ(source.ᜁ());
			result.ᜁ(source.ᜃ());
			result.ᜀ(source.ᜇ());
			result.ᜁ(source.ᜂ());
			if (source.ᜍ() != 0)
			{
				result.ᜁ(source.ᜋ());
			}
			result.ᜀ(source.ᜍ());
			result.ᜀ(source.ᜄ());
			result.ᜀ(source.ᜅ());
			result.ᜐ = source.ᜐ;
		}
		catch
		{
		}
		return result;
	}

	private void AddStyledShape(ShapePath path, ElementStyle stroke, sprᾪ fill)
	{
		// A shape with neither stroke nor fill is dropped.
		if (stroke == null && fill == null)
		{
			return;
		}
		path.Owner = stroke;
		path.Outline = fill;
		GdiContext context = ᜏ().ᜁ();
		path.FillRule = ColorConverter2.ᜀ(context.ᜅ());
		// The path takes the context's current matrix and fill mode at the time of the call.
		path.Children = context.ᜌ().ᜉ().ᜎ();
		AddElement(path);
	}

	internal override void SetFillMode(GdiFillMode fillMode)
	{
		if (inPath)
		{
			currentPath.FillRule = ColorConverter2.ᜀ(ᜏ().ᜁ().ᜅ());
		}
	}

	private void EnsureFigure()
	{
		if (currentFigure == null)
		{
			// In current-point mode a new figure starts at CurrentPoint, so consecutive segments
			// join.
			currentFigure = (useCurrentPoint ? new PathFigure2(CurrentPoint) : new PathFigure2());
		}
	}

	internal override void BeginFrame()
	{
		// Closes any open figure before a new one begins.
		FlushPath(true);
	}

	internal override void Initialize()
	{
		inPath = true;
		currentPath = new ShapePath();
		currentFigure = null;
	}

	internal override void Finish()
	{
		// The open figure is flushed without closing, then the clip matrix is applied before path
		// mode ends.
		FlushPath(false);
		ApplyClipTransform();
		inPath = false;
	}

	internal override void EndPath()
	{
		ApplyClipTransform();
	}

	private void ApplyClipTransform()
	{
		// Only runs in path mode and when TransformMatrix2.ᜁ(currentPath.Children, null) holds;
		// Finish and EndPath both call it.
		if (inPath && TransformMatrix2.ᜁ(currentPath.Children, null))
		{
			currentPath.Children = ᜏ().ᜁ().ᜌ().ᜉ().ᜎ();
		}
	}

	public override void FlushPath(bool close)
	{
		// Does nothing with no open figure, so repeated calls are harmless.
		if (currentFigure == null)
		{
			return;
		}
		currentFigure.ᜀ(close);
		// After a commit has cleared currentPath, current-point mode starts a new one here.
		if (currentPath == null && useCurrentPoint)
		{
			currentPath = new ShapePath();
		}
		currentPath.ᜁ(currentFigure);
		currentFigure = null;
	}

	internal override void UpdatePen()
	{
		sprᾪ brush = ᜏ().ᜁ().jnw();
		// Closes the figure, takes the context's jnw() brush as Outline and commits; without a
		// current path or brush nothing changes.
		if (currentPath != null && brush != null)
		{
			FlushPath(true);
			currentPath.Outline = brush;
			CommitPath();
		}
	}

	internal override void UpdateBrush()
	{
		ElementStyle style = ᜏ().ᜁ().jnv();
		if (currentPath != null && style != null)
		{
			// The figure is flushed open here, unlike UpdatePen, before the jnv() style is set and
			// the path committed.
			FlushPath(false);
			currentPath.Owner = style;
			CommitPath();
		}
	}

	internal override void UpdateStyle()
	{
		sprᾪ brush = ᜏ().ᜁ().jnw();
		ElementStyle style = ᜏ().ᜁ().jnv();
		if (currentPath != null && (brush != null || style != null))
		{
			FlushPath(false);
			currentPath.Outline = brush;
			currentPath.Owner = style;
			CommitPath();
		}
	}

	private void CommitPath()
	{
		AddElement(currentPath);
		currentPath = null;
	}

	internal override void SetClipRegion(GdiRegionMode regionMode)
	{
		if (currentPath != null)
		{
			FlushPath(true);
			// The path goes to the context with the region mode instead of onto the canvas, and is
			// then dropped.
			ᜏ().ᜁ().ᜀ(currentPath, regionMode);
			currentPath = null;
		}
	}

	private void AddElement(ContentElement element)
	{
		// Each element gets its own wrapper stream carrying the context's ᜆ() value, appended to
		// the canvas in call order.
		ContentStream stream = new ContentStream();
		stream.ᜀ(ᜏ().ᜁ().ᜆ());
		stream.ᜁ(element);
		canvas.ᜁ(stream);
	}
}
