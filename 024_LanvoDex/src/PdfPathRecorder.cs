using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Records metafile drawing operations as page elements.
/// </summary>
internal class PdfPathRecorder : GdiRecorderBase
{
	#region .ctor

	/// <summary>
	/// Constructor initializes new class instance.
	/// </summary>
	/// <param name="context">Page context.</param>
	/// <param name="pageSize">Size of the result page.</param>
	/// <param name="containsHeader">Indicates whether source contains header or not.</param>
	/// <param name="options">Render options.</param>
	internal PdfPathRecorder(PageContext3 context, SizeF pageSize, bool containsHeader,
		RenderOptions4 options) : base(context, containsHeader)
	{
		this.pageContext = context;
		this.scaleSize = pageSize;
		this.isCompatibleMode = options.atce();
		this.InitTransform();
	}
	#endregion

	#region implementation - transformations

	/// <summary>
	/// Retrieves current point.
	/// </summary>
	/// <returns>Current point.</returns>
	internal PointF GetCurrentPoint()
	{
		return jcz().ron();
	}

	/// <summary>
	/// Sets current point.
	/// </summary>
	/// <param name="point">New current point.</param>
	internal void SetCurrentPoint(PointF point)
	{
		jcz().ron(point);
	}

	/// <summary>
	/// Retrieves transformation scaled to the page.
	/// </summary>
	/// <returns>Transformation.</returns>
	internal LayoutNode GetScaledTransform()
	{
		float scaleX = this.scaleSize.Width / this.pageContext.aivx().Width;
		float scaleY = this.scaleSize.Height / this.pageContext.aivx().Height;

		this.transform.Marker(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
		this.transform.Primary().alhv(-this.pageContext.aivx().X, -this.pageContext.aivx().Y, MatrixOrder.Prepend);

		return this.transform;
	}

	/// <summary>
	/// Retrieves transformation without world matrix.
	/// </summary>
	/// <returns>Transformation.</returns>
	internal LayoutNode GetIdentityTransform()
	{
		this.transform.Marker(null);

		return this.transform;
	}

	/// <summary>
	/// Resets transformation.
	/// </summary>
	public void Reset()
	{
		this.InitTransform();
	}

	/// <summary>
	/// Initializes transformation.
	/// </summary>
	private void InitTransform()
	{
		this.transform = new LayoutNode();
		this.transform.Sibling(ChartPath.__n1253e9373e781b7500266caa(this.pageContext.aivx()));
	}
	#endregion

	#region implementation - text drawing

	/// <summary>
	/// Draw text array on PDF.
	/// </summary>
	/// <param name="point">Starting point.</param>
	/// <param name="text">Text to draw.</param>
	/// <param name="sizes">Sizes of characters.</param>
	/// <param name="graphicsMode">Graphics mode.</param>
	/// <param name="eScale">Scale factor.</param>
	/// <param name="eSpace">Ratio of blank space between characters.</param>
	internal override void DrawText(PointF point, string text, SizeF[] sizes, GdiGraphicsMode graphicsMode, float eScale, float eSpace)
	{
		DeviceContext context = jcz().roo();
		bool updateCP = ((context.rno() & GdiTextAlign.UpdateCP) != 0);

		text = ReplaceUnprintables(text);

		if (sizes == null)
		{
			sizes = GetCharSizes(text);
		}

		SizeF textSize = SumSizes(sizes);
		SizeF boxSize = AddLineSpacing(textSize);

		if (updateCP)
		{
			point = jcz().ron();
			jcz().ron(Guard.abpl(point, textSize));
		}

		TransformMatrix matrix = context.rnk(point, boxSize, graphicsMode, eScale, eSpace);
		DrawTextBackground(boxSize, matrix);
		DrawTextElement(text, sizes, matrix, graphicsMode, eScale, eSpace);
	}

	private string ReplaceUnprintables(string s)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (int code in new StringCharEnumerable(s))
		{
			stringBuilder.Append(IsExtendedAscii(code) ? "" : CharConverter.afjh(code));
		}
		return stringBuilder.ToString();
	}

	private bool IsExtendedAscii(int code)
	{
		if (code < 0)
		{
			return false;
		}
		else if (code <= 31)
		{
			return true;
		}
		else if (code < 128)
		{
			return false;
		}
		else if (code <= 159)
		{
			return true;
		}
		return false;
	}

	private SizeF[] GetCharSizes(string text)
	{
		ArrayList sizes = new ArrayList();
		foreach (int code in new StringCharEnumerable(text))
		{
			SizeF size = jcz().roo().rnk(CharConverter.afjh(code));
			sizes.Add(new SizeF(size.Width, 0f));
		}
		return (SizeF[]) sizes.ToArray(typeof(SizeF));
	}

	private SizeF SumSizes(SizeF[] sizes)
	{
		SizeF sum = new SizeF(0f, 0f);
		for (int i = 0; i < sizes.Length; ++i)
		{
			sum += sizes[i];
		}
		return sum;
	}

	private SizeF AddLineSpacing(SizeF textSize)
	{
		return new SizeF(textSize.Width, textSize.Height + jcz().roo().rni().zap());
	}

	private void DrawTextElement(string text, SizeF[] sizes, TransformMatrix matrix, GdiGraphicsMode graphicsMode, float eScale, float eSpace)
	{
		DeviceContext context = jcz().roo();
		LayoutNode node = new LayoutNode();
		node.Marker(matrix);
		TextElement element = new TextElement(context.rni(), context.rnm(), ColorValue.abhf, default(PointF), text, 0f);
		node.__n454f63ac30c8322997ef025e(element);
		AppendElement(node);
	}

	private void DrawTextBackground(SizeF size, TransformMatrix matrix)
	{
		if (jcz().roo().rnj().abhh() == 0)
		{
			return;
		}
		ChartPath background = CreateTextBox(default(PointF), size);
		Brush2 fill = new BrushHandle(jcz().roo().rnj());
		background.izx(fill);
		background.jab(matrix.alif());
		AppendElement(background);
	}

	private ChartPath CreateTextBox(PointF point, SizeF size)
	{
		return ChartPath.__n1253e9373e781b7500266caa(new RectangleF(new PointF(point.X, point.Y - jcz().roo().rni().zan()), size));
	}
	#endregion

	#region implementation - graphics drawing

	/// <summary>
	/// Draws a single point.
	/// </summary>
	/// <param name="point">Point to draw.</param>
	/// <param name="color">Color of the point.</param>
	internal override void DrawPoint(PointF point, ColorValue color)
	{
		ChartPath dot = ChartPath.jab(point, point);
		RenderPath(dot, new Pen2(color), (Brush2)null);
	}

	/// <summary>
	/// Draws a line from the current point.
	/// </summary>
	/// <param name="point">End point.</param>
	internal override void LineTo(PointF point)
	{
		if (!this.isRecording)
		{
			ChartPath line = ChartPath.jab(jcz().ron(), point);
			RenderPath(line, true, false);
			return;
		}

		EnsurePath();
		PointF[] points = new PointF[2];
		points[0] = jcz().ron();
		points[1] = point;
		if (this.isCompatibleMode)
		{
			PathFigure2.oli(ref this.path, points);
		}
		else
		{
			this.path.olg(points);
		}
	}

	/// <summary>
	/// Fill rectangle on the page.
	/// </summary>
	/// <param name="rect">Rectangle to fill.</param>
	internal override void FillRectangle(RectangleF rect)
	{
		ChartPath rectangle = ChartPath.__n1253e9373e781b7500266caa(rect);
		RenderPath(rectangle, true, true);
	}

	/// <summary>
	/// Draws rectangle on the page.
	/// </summary>
	/// <param name="rect">Rectangle to draw.</param>
	internal override void DrawRectangle(RectangleF rect)
	{
		ChartPath rectangle = ChartPath.__n1253e9373e781b7500266caa(rect);
		RenderPath(rectangle, false, true);
	}

	/// <summary>
	/// Paints rectangle with the background brush.
	/// </summary>
	/// <param name="rect">Rectangle to paint.</param>
	internal override void PaintRectangle(RectangleF rect)
	{
		ChartPath rectangle = ChartPath.__n1253e9373e781b7500266caa(rect);
		RenderPath(rectangle, false, true, true);
	}

	/// <summary>
	/// Draws all rectangles of a region.
	/// </summary>
	/// <param name="region">Region.</param>
	/// <param name="pen">Pen.</param>
	/// <param name="brush">Brush.</param>
	internal override void DrawRectangleCollection(MetafileRegion region, Pen2 pen, Brush2 brush)
	{
		ChartPath rectangles = new ChartPath();
		for (int i = 0; i < region.Regions().Count; ++i)
		{
			rectangles.__n454f63ac30c8322997ef025e(PathFigure2.olh((RectangleF)region.Regions()[i]));
		}
		RenderPath(rectangles, pen, brush);
	}

	/// <summary>
	/// Polyline handler.
	/// </summary>
	/// <param name="points">Array or points to paint.</param>
	internal override void DrawPolyLine(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}

		if (this.isRecording)
		{
			EnsurePath();
			if (this.isCompatibleMode)
			{
				PathFigure2.oli(ref this.path, points);
			}
			else
			{
				this.path.olg(points);
			}
			return;
		}

		ChartPath polyline = this.isCompatibleMode ? PathBuilderFactory.aaue(points, false) : PathBuilderFactory.aaud(points, false);
		RenderPath(polyline, true, false);
	}

	/// <summary>
	/// Bezier handler.
	/// </summary>
	/// <param name="points">Bezier points.</param>
	internal override void __n4e07408562bedb8b60ce05c1(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}

		if (this.isRecording)
		{
			if (this.isCompatibleMode)
			{
				SetCurrentPoint(points[0]);
				EnsurePath();
				PathFigure2.olh(ref this.path, points);
			}
			else
			{
				EnsurePath();
				this.path.olj(points);
			}
			return;
		}

		ChartPath bezier = this.isCompatibleMode ? PathBuilderFactory.aaue(points) : PathBuilderFactory.aaud(points);
		RenderPath(bezier, true, false);
	}

	/// <summary>
	/// Polygonal lines handler.
	/// </summary>
	/// <param name="polyPoints">Array of points within lines.</param>
	internal override void DrawPolyPolyline(PointF[][] polyPoints)
	{
		if (this.isRecording)
		{
			if (this.isCompatibleMode)
			{
				EnsurePath();
				for (int index = 0; index < polyPoints.GetLength(0); ++index)
				{
					PathFigure2.oli(ref this.path, polyPoints[index]);
				}
			}
			else
			{
				foreach (PointF[] points in polyPoints)
				{
					EnsurePath();
					this.path.olg(points);
					FinishPath(false);
				}
			}
			return;
		}

		ChartPath polylines = this.isCompatibleMode ? PathBuilderFactory.aaue(polyPoints, false) : PathBuilderFactory.aaud(polyPoints, false);
		RenderPath(polylines, true, false);
	}

	/// <summary>
	/// Polygon handler.
	/// </summary>
	/// <param name="points">Points that within polygon.</param>
	internal override void DrawClosedCurve(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}

		if (this.isRecording && !this.isCompatibleMode)
		{
			EnsurePath();
			this.path.olg(points);
			FinishPath(true);
			return;
		}

		ChartPath polygon = this.isCompatibleMode ? PathBuilderFactory.aaue(points, true) : PathBuilderFactory.aaud(points, true);
		if (this.isCompatibleMode)
		{
			this.path = (PathFigure2)polygon.izm(0);
		}
		RenderPath(polygon, true, true);
	}

	/// <summary>
	/// Polypolygon handler.
	/// </summary>
	/// <param name="polyPoints">Array of polygon array points.</param>
	internal override void FillPolyPolygon(PointF[][] polyPoints)
	{
		if (polyPoints.Length <= 0)
		{
			return;
		}

		if (this.isRecording && !this.isCompatibleMode)
		{
			foreach (PointF[] points in polyPoints)
			{
				EnsurePath();
				this.path.olg(points);
				FinishPath(true);
			}
			return;
		}

		ChartPath polygons = this.isCompatibleMode ? PathBuilderFactory.aaue(polyPoints, true) : PathBuilderFactory.aaud(polyPoints, true);
		RenderPath(polygons, true, true);
	}

	/// <summary>
	/// Arc handler.
	/// </summary>
	/// <param name="rect">Bounding rectangle.</param>
	/// <param name="point1">Start point.</param>
	/// <param name="point2">End point.</param>
	internal override void __n4e07408562bedb8b60ce05c1(RectangleF rect, PointF point1, PointF point2)
	{
		if (rect.IsEmpty)
		{
			return;
		}

		ChartPath arc = this.isCompatibleMode ? PathBuilderFactory.aaug(rect, point1, point2) : PathBuilderFactory.aauf(rect, point1, point2);
		RenderPath(arc, true, false);
	}

	/// <summary>
	/// Ellipse handler.
	/// </summary>
	/// <param name="rect">Bounding rectangle.</param>
	internal override void __n4e07408562bedb8b60ce05c1(RectangleF rect)
	{
		if (rect.IsEmpty)
		{
			return;
		}

		ChartPath ellipse = this.isCompatibleMode ? PathBuilderFactory.aaue(rect) : PathBuilderFactory.aaud(rect);
		RenderPath(ellipse, true, true);
	}

	/// <summary>
	/// Closed arc handler.
	/// </summary>
	/// <param name="rect">Bounding rectangle.</param>
	/// <param name="point1">Start point.</param>
	/// <param name="point2">End point.</param>
	internal override void DrawArc(RectangleF rect, PointF point1, PointF point2)
	{
		if (rect.IsEmpty)
		{
			return;
		}

		ChartPath arc = this.isCompatibleMode ? PathBuilderFactory.aauj(rect, point1, point2) : PathBuilderFactory.aaui(rect, point1, point2);
		RenderPath(arc, true, true);
	}

	/// <summary>
	/// Pies handler.
	/// </summary>
	/// <param name="rect">Rectangle.</param>
	/// <param name="point1">Start point.</param>
	/// <param name="point2">End point.</param>
	internal override void PaintPie(RectangleF rect, PointF point1, PointF point2)
	{
		ChartPath pie = this.isCompatibleMode ? PathBuilderFactory.aaue(rect, point1, point2) : PathBuilderFactory.aaud(rect, point1, point2);
		RenderPath(pie, true, true);
	}

	/// <summary>
	/// Rounded shape handler.
	/// </summary>
	/// <param name="rect">Bounding rectangle.</param>
	/// <param name="corner">Corner size.</param>
	internal override void DrawEllipse(RectangleF rect, SizeF corner)
	{
		ChartPath shapePath = this.isCompatibleMode ? PathBuilderFactory.aaue(rect, corner) : PathBuilderFactory.aaud(rect, corner);
		RenderPath(shapePath, true, true);
	}
	#endregion

	#region implementation - metafile drawing

	/// <summary>
	/// Draw image on the page.
	/// </summary>
	/// <param name="destRect">Destination rectangle.</param>
	/// <param name="srpRect">Rectangle in the source image.</param>
	/// <param name="image">Source image.</param>
	internal override void DrawImage(RectangleF destRect, RectangleF srpRect, byte[] image)
	{
		LayoutNode node = new LayoutNode();
		PointF loc = new PointF(srpRect.Left, srpRect.Top);
		SizeF size = new SizeF(srpRect.Width, srpRect.Height);
		ImageElement2 element = new ImageElement2(loc, size, image);
		node.__n454f63ac30c8322997ef025e(element);
		node.Marker(jcz().roo().rnc().opd().alif());
		AppendElement(node);
	}

	/// <summary>
	/// Draw transformed image on the page.
	/// </summary>
	/// <param name="destRect">Destination rectangle.</param>
	/// <param name="srpRect">Rectangle in the source image.</param>
	/// <param name="matrix">Transformation matrix.</param>
	/// <param name="image">Source image.</param>
	internal override void DrawTransformedImage(RectangleF destRect, RectangleF srpRect, TransformMatrix matrix, byte[] image)
	{
		LayoutNode node = new LayoutNode();
		PointF loc = new PointF(srpRect.Left, srpRect.Top);
		SizeF size = new SizeF(srpRect.Width, srpRect.Height);
		ImageElement2 element = new ImageElement2(loc, size, image);
		node.__n454f63ac30c8322997ef025e(element);
		node.Marker(jcz().roo().rnc().opd().alif());
		node.Primary().alhv(matrix, MatrixOrder.Prepend);
		AppendElement(node);
	}
	#endregion

	#region implementation - rendering

	private void RenderPath(ChartPath shapePath, bool stroke, bool fill)
	{
		RenderPath(shapePath, stroke, fill, false);
	}

	private void RenderPath(ChartPath shapePath, bool stroke, bool fill, bool useBackground)
	{
		DeviceContext context = jcz().roo();
		Pen2 pen = stroke ? CloneBrush(context.rnf()) : null;
		Brush2 brush = fill ? context.rng() : null;
		if (useBackground && brush != null)
		{
			brush = new BrushHandle(context.rnj());
		}
		RenderPath(shapePath, pen, brush);
	}

	/// <summary>
	/// Creates a copy of the pen.
	/// </summary>
	/// <param name="pen">Source pen.</param>
	/// <returns>Copy of the pen or null.</returns>
	public static Pen2 CloneBrush(Pen2 pen)
	{
		Pen2 copy = null;
		if (pen == null)
		{
			return null;
		}
		try
		{
			if (pen.yzb != 0)
			{
				copy = new Pen2(pen.yzn(), pen.yzh());
			}
			else
			{
				copy = new Pen2(pen.yzm(), pen.yzh());
			}
			if (pen.yzn() != null)
			{
				copy.yzf(pen.yzn());
			}
			copy.yzf(pen.yzj());
			copy.yzi(pen.yzk());
			copy.yzf(pen.yzi());
			copy.yzq(pen.yzp());
			if (pen.yzr() != 0)
			{
				copy.yzi(pen.yzs());
			}
			copy.yzf(pen.yzr());
			copy.yzf(pen.yzl());
			copy.yzf(pen.yzo());
			copy.yzb = pen.yzb;
		}
		catch
		{
		}
		return copy;
	}

	private void RenderPath(ChartPath shapePath, Pen2 pen, Brush2 brush)
	{
		if (pen == null && brush == null)
		{
			return;
		}
		shapePath.izx(pen);
		shapePath.izx(brush);
		DeviceContext context = jcz().roo();
		shapePath.izx(StrokeStyle.aqfi(context.rnp()));
		shapePath.jab(context.rnc().opd().alif());
		AppendElement(shapePath);
	}

	private void AppendElement(ChartElement element)
	{
		LayoutNode node = new LayoutNode();
		node.Marker(jcz().roo().rod());
		node.__n454f63ac30c8322997ef025e(element);
		this.transform.__n454f63ac30c8322997ef025e(node);
	}
	#endregion

	#region implementation - path recording

	/// <summary>
	/// Sets fill mode of the recorded path.
	/// </summary>
	/// <param name="mode">Fill mode.</param>
	internal override void SetFillMode(GdiFillMode mode)
	{
		if (this.isRecording)
		{
			this.shape.izx(StrokeStyle.aqfi(jcz().roo().rnp()));
		}
	}

	private void EnsurePath()
	{
		if (this.path == null)
		{
			this.path = this.isCompatibleMode ? new PathFigure2(GetCurrentPoint()) : new PathFigure2();
		}
	}

	/// <summary>
	/// Closes figure.
	/// </summary>
	internal override void CloseFigure()
	{
		FinishPath(true);
	}

	/// <summary>
	/// Starts recording of a path.
	/// </summary>
	internal override void BeginRecording()
	{
		this.isRecording = true;
		this.shape = new ChartPath();
		this.path = null;
	}

	/// <summary>
	/// Ends recording of a path.
	/// </summary>
	internal override void __nef2d127de37b942baad06145()
	{
		FinishPath(false);
		ApplyShapeTransform();
		this.isRecording = false;
	}

	/// <summary>
	/// Flushes recorded path.
	/// </summary>
	internal override void FlushPath()
	{
		ApplyShapeTransform();
	}

	private void ApplyShapeTransform()
	{
		if (!this.isRecording)
		{
			return;
		}
		if (TransformMatrix.alhx(this.shape.__nd4735e3a265e16eee03f5971(), null))
		{
			this.shape.jab(jcz().roo().rnc().opd().alif());
		}
	}

	/// <summary>
	/// Adds current figure to the recorded path.
	/// </summary>
	/// <param name="close">If true then the figure is closed.</param>
	public override void FinishPath(bool close)
	{
		if (this.path == null)
		{
			return;
		}
		this.path.olh(close);
		if (this.shape == null && this.isCompatibleMode)
		{
			this.shape = new ChartPath();
		}
		this.shape.__n454f63ac30c8322997ef025e(this.path);
		this.path = null;
	}

	/// <summary>
	/// Fills recorded path.
	/// </summary>
	internal override void StartFigure()
	{
		Brush2 brush = jcz().roo().rng();
		if (this.shape == null || brush == null)
		{
			return;
		}
		FinishPath(true);
		this.shape.izx(brush);
		SubmitShape();
	}

	/// <summary>
	/// Strokes recorded path.
	/// </summary>
	internal override void SetPenFromCurrent()
	{
		Pen2 pen = jcz().roo().rnf();
		if (this.shape == null || pen == null)
		{
			return;
		}
		FinishPath(false);
		this.shape.izx(pen);
		SubmitShape();
	}

	/// <summary>
	/// Strokes and fills recorded path.
	/// </summary>
	internal override void __n4e07408562bedb8b60ce05c1()
	{
		Brush2 brush = jcz().roo().rng();
		Pen2 pen = jcz().roo().rnf();
		if (this.shape == null)
		{
			return;
		}
		if (brush == null && pen == null)
		{
			return;
		}
		FinishPath(false);
		this.shape.izx(brush);
		this.shape.izx(pen);
		SubmitShape();
	}

	private void SubmitShape()
	{
		AppendElement(this.shape);
		this.shape = null;
	}

	/// <summary>
	/// Uses recorded path as clip region.
	/// </summary>
	/// <param name="mode">Region mode.</param>
	internal override void SetClipRegion(GdiRegionMode mode)
	{
		if (this.shape == null)
		{
			return;
		}
		FinishPath(true);
		jcz().roo().rnk(this.shape, mode);
		this.shape = null;
	}
	#endregion

	#region fields

	/// <summary>
	/// Size of the result page.
	/// </summary>
	private SizeF scaleSize;

	/// <summary>
	/// Page context.
	/// </summary>
	private PageContext3 pageContext;

	/// <summary>
	/// Indicates whether a path is being recorded.
	/// </summary>
	private bool isRecording;

	/// <summary>
	/// Transformation.
	/// </summary>
	private LayoutNode transform;

	/// <summary>
	/// Current figure.
	/// </summary>
	private PathFigure2 path;

	/// <summary>
	/// Recorded path.
	/// </summary>
	private ChartPath shape;

	/// <summary>
	/// Compatible rendering mode.
	/// </summary>
	private bool isCompatibleMode;

	#endregion
}
