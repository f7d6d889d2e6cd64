/*
 * Turns replayed metafile drawing calls (text, shapes, paths, images) into element trees that all
 * accumulate in one shared root element, which the Canvas and PlainCanvas properties hand out.
 * Each drawing call reads the current device-context state for pen, brush, fill mode, clip matrix
 * and fonts, builds a shape, and passes it through draw_shape and draw_path to draw_graphics.
 * draw_graphics wraps the shape in the page transform and appends it to the root. Between
 * BeginPath and EndPath, line and curve calls add figures to a pending path canvas instead of
 * drawing. A later FillPath, SelectClip, StrokeAndFillPath or CombineRegion call then draws that
 * canvas or merges it into the clip.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// gdi+ Player PDF context
/// </summary>
internal class MetafileRenderer : MetafileRendererBase
{
	/// <summary>
	/// Supplies the bounds that Canvas scales from and that create_context builds the root
	/// transform from.
	/// </summary>
	private RenderContext2 docPaper;
	/// <summary>
	/// Target size that Canvas maps the paper bounds onto.
	/// </summary>
	private SizeF docPageSize;
	/// <summary>
	/// Read once from the options; it picks the current-point variants of every path builder and of
	/// figure creation in EnsurePath.
	/// </summary>
	private bool useCurrentPoint;
	/// <summary>
	/// Root that draw_graphics appends every drawn element to; Reset replaces it, dropping
	/// everything drawn so far.
	/// </summary>
	private ChartElement graphics_;
	/// <summary>
	/// True from BeginPath until EndPath; while set, line and curve calls add figures to the
	/// pending path instead of drawing.
	/// </summary>
	private bool inPath;
	/// <summary>
	/// Figure under construction, or null when none is open; Flush moves it into pathCanvas.
	/// </summary>
	private ElementGroup path_;
	/// <summary>
	/// Finished figures plus their attached styles and transform, waiting for a fill, stroke or
	/// clip call, which then sets it back to null.
	/// </summary>
	private Canvas2 pathCanvas;

	/// <summary>
	/// ctr.
	/// </summary>
	/// <param name="paper">The paper.</param>
	/// <param name="pageSize">Page size.</param>
	/// <param name="wordWrap">Passed to the base context.</param>
	/// <param name="options">Render options.</param>
	internal MetafileRenderer(RenderContext2 paper, SizeF pageSize,
		bool wordWrap, RenderOptions options)
		: base(paper, wordWrap)
	{
		// store args
		docPaper = paper;
		docPageSize = pageSize;
		useCurrentPoint = options.UseCurrentPoint();

		// Must run before any drawing call, because draw_graphics adds to graphics_.
		create_context();
	}

	internal PointF CurrentPoint
	{
		get
		{
			return GetDeviceContext().GetCurrentPoint();
		}
		set
		{
			GetDeviceContext().SetCurrentPoint(value);
		}
	}

	/// <summary>
	/// Returns the shared root with a transform that maps paper bounds onto the page size,
	/// replacing any transform set earlier.
	/// </summary>
	internal ChartElement Canvas
	{
		get
		{
			float scaleX, scaleY;
			SizeF size = docPageSize;
			// Example: page width 200 over bounds width 100 gives scaleX 2.
			scaleX = size.Width / docPaper.GetBounds().Width;
			scaleY = docPageSize.Height / docPaper.GetBounds().Height;
			graphics_.SetTransform(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
			// Prepending makes the shift by the bounds origin apply before scaling, so a point at
			// bounds X=10 maps to x=0.
			graphics_.GetTransform().Translate(-docPaper.GetBounds().X, -docPaper.GetBounds().Y, MatrixOrder.Prepend);
			return graphics_;
		}
	}

	/// <summary>
	/// Returns the same shared root as Canvas, with its transform cleared.
	/// </summary>
	internal ChartElement PlainCanvas
	{
		get
		{
			graphics_.SetTransform((TransformMatrix)null);
			return graphics_;
		}
	}

	/// <summary>
	/// set page coordinate system.
	/// </summary>
	public void Reset()
	{
		create_context();
	}

	/// <summary>
	/// create a new context.
	/// </summary>
	private void create_context()
	{
		// Anything added to the previous root is discarded.
		graphics_ = new ChartElement();
		graphics_.SetTransform(Canvas2.FromRectangle(docPaper.GetBounds()));
	}

	internal override void DrawText(
		PointF pt,
		string stringFormat,
		SizeF[] dxCharacters,
		GdiGraphicsMode nMode,
		float nMinCP,
		float nMaxExtent)
	{
		GraphicsState2 state = GetDeviceContext().GetState();
		// When the UpdateCP alignment flag is set, the drawing position comes from the current
		// point instead of pt.
		bool isUpdateCP = (state.GetTextAlign() & GdiTextAlign.UpdateCP) != 0;

		stringFormat = replaceControlCharacters(stringFormat);

		if (dxCharacters == null)
		{
			// Without caller widths, each character is measured on its own with zero height.
			dxCharacters = getCharactersWidth(stringFormat);
		}

		// Sum of all advance vectors; with measured widths its height is 0.
		SizeF dChsSum = getStringWidth(dxCharacters);
		// Adds the font height to the summed height, so measured text gets a box one font height
		// tall.
		SizeF textSize = get_totalCharactersWidth(dChsSum);

		if (isUpdateCP)
		{
			pt = GetDeviceContext().GetCurrentPoint();
			// Advances the current point by the summed advance, so consecutive UpdateCP calls
			// continue where the last one ended.
			GetDeviceContext().SetCurrentPoint(PointOffsets.Offset(pt, dChsSum));
		}

		TransformMatrix matrix = state.GetTextTransform(pt, textSize, nMode, nMinCP, nMaxExtent);
		// The background box is added before the glyphs, so the text draws on top of it.
		draw_text_rectangle(textSize, matrix);
		draw_text(stringFormat, dxCharacters, matrix, nMode, nMinCP, nMaxExtent);
	}

	/// <summary>
	/// Replaces control characters.
	/// </summary>
	/// <param name="stringFormat"></param>
	/// <returns></returns>
	private string replaceControlCharacters(string stringFormat)
	{
		StringBuilder buf = new StringBuilder();

		foreach (int i in new CharEnumerable(stringFormat))
		{
			// Each control code becomes the same fixed replacement string; every other code is
			// converted back to text unchanged.
			buf.Append(isControlCode(i) ? "游" : CharUtil.ToText(i));
		}

		return buf.ToString();
	}

	/// <summary>
	/// is control code?
	/// </summary>
	/// <param name="code"></param>
	/// <returns></returns>
	private bool isControlCode(int code)
	{
		// Codes 0–31 and 128–159 count as control codes; 32–127, anything above 159 and negative
		// values do not.
		if (code >= 0 && code <= 31)
		{
			return true;
		}
		if (code < 128)
		{
			return false;
		}
		return code <= 159;
	}

	/// <summary>
	/// Character widths.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	private SizeF[] getCharactersWidth(string text)
	{
		ArrayList buf = new ArrayList();

		foreach (int i in new CharEnumerable(text))
		{
			SizeF ret = GetDeviceContext().GetState().MeasureText(CharUtil.ToText(i));
			buf.Add(new SizeF(ret.Width, 0f));
		}

		return (SizeF[])buf.ToArray(typeof(SizeF));
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="dChs"></param>
	/// <returns></returns>
	private SizeF getStringWidth(SizeF[] dChs)
	{
		SizeF dChsSum = new SizeF(0f, 0f);
		for (int i = 0; i < dChs.Length; i++)
		{
			dChsSum += dChs[i];
		}

		return dChsSum;
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="dChsSum"></param>
	/// <returns></returns>
	private SizeF get_totalCharactersWidth(SizeF dChsSum)
	{
		// Width stays the summed advance; height gains the current font height.
		return new SizeF(dChsSum.Width, dChsSum.Height + GetDeviceContext().GetState().GetFont().GetHeight());
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="stringFormat"></param>
	/// <param name="dChs"></param>
	/// <param name="matrix"></param>
	/// <param name="nMode"></param>
	/// <param name="nMinCP"></param>
	/// <param name="nMaxExtent"></param>
	private void draw_text(string stringFormat, SizeF[] dChs,
		TransformMatrix matrix,
		GdiGraphicsMode nMode,
		float nMinCP, float nMaxExtent)
	{
		GraphicsState2 state = GetDeviceContext().GetState();

		// create text
		ChartElement textGraphics = new ChartElement();
		textGraphics.SetTransform(matrix);
		// The text sits at the origin; placement comes entirely from the matrix set on
		// textGraphics.
		TextElement stringPath = new TextElement(state.GetFont(), state.GetTextBrush(), AlignmentMode.Default, default(PointF),
			stringFormat, 0f);
		textGraphics.Add(stringPath);

		// draw text
		draw_graphics(textGraphics);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="dTOS"></param>
	/// <param name="transparent"></param>
	private void draw_text_rectangle(SizeF dTOS, TransformMatrix transparent)
	{
		// Background mode 0 draws no box behind the text.
		if (GetDeviceContext().GetState().GetBackground().GetMode() == 0)
		{
			return;
		}
		// Box starts at the origin in text space and is lifted by the ascent, so its top is at the
		// top of the glyphs.
		Canvas2 rPath = GetClipRectangle(default(PointF), dTOS);
		rPath.Append(new BrushElement(GetDeviceContext().GetState().GetBackground()));
		rPath.Append(transparent.Clone());
		draw_graphics(rPath);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="pt"></param>
	/// <param name="dTOS"></param>
	private Canvas2 GetClipRectangle(PointF pt, SizeF dTOS)
	{
		return Canvas2.FromRectangle(
			new RectangleF(
			new PointF(pt.X, pt.Y - GetDeviceContext().GetState().GetFont().GetAscent()),
			dTOS));
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="pt"></param>
	/// <param name="alignment"></param>
	internal override void SetFont(PointF pt, AlignmentMode alignment)
	{
		Canvas2 path = Canvas2.FromLine(pt, pt);
		path.Append(new LineStyle(alignment));
		draw_shape(path, false, false);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="pt"></param>
	internal override void MoveTo(PointF pt)
	{
		// Outside a path, MoveTo strokes a line from the current point to pt with the pen only.
		if (!inPath)
		{
			Canvas2 rPath = Canvas2.FromLine(GetDeviceContext().GetCurrentPoint(), pt);
			draw_shape(rPath, true, false);
			return;
		}

		EnsurePath();
		PointF[] ptsTmp = new PointF[2];
		ptsTmp[0] = GetDeviceContext().GetCurrentPoint();
		ptsTmp[1] = pt;

		// In current-point mode, AppendPoints takes path_ by ref and may replace the open figure.
		if (!useCurrentPoint)
		{
			path_.AddPoints(ptsTmp);
		}
		else
		{
			ElementGroup.AppendPoints(ref path_, ptsTmp);
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rectF"></param>
	internal override void StrokeAndFillRectangle(RectangleF rectF)
	{
		// Drawn with both the pen and the brush.
		Canvas2 rPath = Canvas2.FromRectangle(rectF);
		draw_shape(rPath, true, true);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rectF"></param>
	internal override void DrawRectangle(RectangleF rectF)
	{
		Canvas2 rPath = Canvas2.FromRectangle(rectF);
		// Drawn with the brush only; no pen.
		draw_shape(rPath, false, true);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rectF"></param>
	internal override void FillAndDrawRectangle(RectangleF rectF)
	{
		Canvas2 rPath = Canvas2.FromRectangle(rectF);
		// Uses the background brush instead of the state brush, and only when a state brush
		// exists.
		draw_shape(rPath, false, true, true);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="region"></param>
	/// <param name="pen"></param>
	/// <param name="brush"></param>
	internal override void DrawRegionElements(ElementList region, LineStyle pen, Brush2 brush)
	{
		Canvas2 rPath = new Canvas2();
		for (int i = 0; i < region.GetRectangles().Count; i++)
		{
			// Each region rectangle becomes a separate subfigure of one canvas, drawn with the
			// given pen and brush.
			rPath.Add(ElementGroup.FromRectangle((RectangleF)region.GetRectangles()[i]));
		}
		draw_path(rPath, pen, brush);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="polygonF"></param>
	internal override void DrawPolyline(PointF[] polygonF)
	{
		// An empty point array draws nothing.
		if (polygonF.Length <= 0)
		{
			return;
		}

		if (inPath)
		{
			EnsurePath();
			if (!useCurrentPoint)
			{
				// Points are added to the open figure, which stays open for later calls.
				path_.AddPoints(polygonF);
			}
			else
			{
				ElementGroup.AppendPoints(ref path_, polygonF);
			}
			return;
		}

		Canvas2 rPath = useCurrentPoint
			? ShapeFactory.CreatePathFromCurrent(polygonF, false)
			: ShapeFactory.CreatePath(polygonF, false);
		// Outside a path, polylines are stroked only, never filled.
		draw_shape(rPath, true, false);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="polyPoints"></param>
	internal override void DrawLines(PointF[] polyPoints)
	{
		if (polyPoints.Length <= 0)
		{
			return;
		}

		if (inPath)
		{
			if (!useCurrentPoint)
			{
				EnsurePath();
				path_.AddLines(polyPoints);
			}
			else
			{
				// Setting the current point first makes EnsurePath start a new figure at the first
				// point.
				CurrentPoint = polyPoints[0];
				EnsurePath();
				ElementGroup.AppendLines(ref path_, polyPoints);
			}
			return;
		}

		Canvas2 rPath = useCurrentPoint
			? ShapeFactory.CreatePathFromCurrent(polyPoints)
			: ShapeFactory.CreatePath(polyPoints);
		draw_shape(rPath, true, false);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="polyPoints"></param>
	internal override void DrawPolyPolygon(PointF[][] polyPoints)
	{
		if (inPath)
		{
			if (!useCurrentPoint)
			{
				for (int i = 0; i < polyPoints.Length; i++)
				{
					PointF[] pt = polyPoints[i];
					EnsurePath();
					path_.AddPoints(pt);
					// Each polygon becomes its own unclosed figure in the pending canvas.
					Flush(false);
				}
			}
			else
			{
				EnsurePath();
				// In current-point mode all polygons go into one figure; an empty outer array
				// still leaves an empty figure open.
				for (int i = 0; i < polyPoints.GetLength(0); i++)
				{
					ElementGroup.AppendPoints(ref path_, polyPoints[i]);
				}
			}
			return;
		}

		Canvas2 rPath = useCurrentPoint
			? ShapeFactory.CreatePathFromCurrent(polyPoints, false)
			: ShapeFactory.CreatePath(polyPoints, false);
		draw_shape(rPath, true, false);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="polyPoints"></param>
	internal override void DrawBezier(PointF[] polyPoints)
	{
		if (polyPoints.Length <= 0)
		{
			return;
		}

		if (inPath && !useCurrentPoint)
		{
			EnsurePath();
			path_.AddPoints(polyPoints);
			// Each Bézier run inside a path becomes its own closed figure.
			Flush(true);
			return;
		}

		Canvas2 rPath = useCurrentPoint
			? ShapeFactory.CreatePathFromCurrent(polyPoints, true)
			: ShapeFactory.CreatePath(polyPoints, true);

		if (useCurrentPoint)
		{
			// Keeps the first built figure as the open figure, so a later Flush moves it into the
			// pending canvas.
			path_ = (ElementGroup)rPath.GetAt(0);
		}

		draw_shape(rPath, true, true);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="polyPoints"></param>
	internal override void DrawPolyBezier(PointF[][] polyPoints)
	{
		if (polyPoints.Length <= 0)
		{
			return;
		}

		if (inPath && !useCurrentPoint)
		{
			for (int i = 0; i < polyPoints.Length; i++)
			{
				PointF[] pt = polyPoints[i];
				EnsurePath();
				path_.AddPoints(pt);
				Flush(true);
			}
			return;
		}

		Canvas2 rPath = useCurrentPoint
			? ShapeFactory.CreatePathFromCurrent(polyPoints, true)
			: ShapeFactory.CreatePath(polyPoints, true);
		draw_shape(rPath, true, true);
	}

	/// <summary>
	/// Arc
	/// </summary>
	/// <param name="rectF"></param>
	/// <param name="pt1"></param>
	/// <param name="pt2"></param>
	internal override void StrokeArc(RectangleF rectF, PointF pt1, PointF pt2)
	{
		// An empty bounding rectangle draws nothing; the arc is stroked only.
		if (rectF.IsEmpty)
		{
			return;
		}

		Canvas2 rPath = useCurrentPoint
			? ShapeFactory.CreateArcPathFromCurrent(rectF, pt1, pt2)
			: ShapeFactory.CreateArcPath(rectF, pt1, pt2);
		draw_shape(rPath, true, false);
	}

	/// <summary>
	/// Ellipse
	/// </summary>
	/// <param name="rectF"></param>
	internal override void FillEllipse(RectangleF rectF)
	{
		if (rectF.IsEmpty)
		{
			return;
		}

		Canvas2 rPath = useCurrentPoint
			? ShapeFactory.CreatePathFromCurrent(rectF)
			: ShapeFactory.CreatePath(rectF);
		// Drawn with both pen and brush.
		draw_shape(rPath, true, true);
	}

	/// <summary>
	/// Pie
	/// </summary>
	/// <param name="rectF"></param>
	/// <param name="pt1"></param>
	/// <param name="pt2"></param>
	internal override void DrawPie(RectangleF rectF, PointF pt1, PointF pt2)
	{
		if (rectF.IsEmpty)
		{
			return;
		}

		Canvas2 rPath = useCurrentPoint
			? ShapeFactory.CreatePiePathFromCurrent(rectF, pt1, pt2)
			: ShapeFactory.CreatePiePath(rectF, pt1, pt2);
		draw_shape(rPath, true, true);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rectF"></param>
	/// <param name="pt1"></param>
	/// <param name="pt2"></param>
	internal override void DrawArc(RectangleF rectF, PointF pt1, PointF pt2)
	{
		// No empty-rectangle check here, unlike StrokeArc and DrawPie.
		Canvas2 rPath = useCurrentPoint
			? ShapeFactory.CreatePathFromCurrent(rectF, pt1, pt2)
			: ShapeFactory.CreatePath(rectF, pt1, pt2);
		draw_shape(rPath, true, true);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rectF"></param>
	/// <param name="sz"></param>
	internal override void DrawEllipse(RectangleF rectF, SizeF sz)
	{
		// sz is passed with the rectangle to the path builders; the result is drawn with pen and
		// brush.
		Canvas2 rPath = useCurrentPoint
			? ShapeFactory.CreatePathFromCurrent(rectF, sz)
			: ShapeFactory.CreatePath(rectF, sz);
		draw_shape(rPath, true, true);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rectF"></param>
	/// <param name="textRect"></param>
	/// <param name="data"></param>
	internal override void DrawImage(RectangleF rectF, RectangleF textRect, byte[] data)
	{
		ChartElement tGr = new ChartElement();
		PointF pt = new PointF(textRect.Left, textRect.Top);
		SizeF sz = new SizeF(textRect.Width, textRect.Height);
		// The image is placed at textRect's top-left corner with textRect's size.
		ImageData textImage = new ImageData(pt, sz, data);
		tGr.Add(textImage);
		// The image uses a clone of the clip matrix as its transform.
		tGr.SetTransform(GetDeviceContext().GetState().GetClip().GetMatrix().Clone());

		draw_graphics(tGr);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rectF"></param>
	/// <param name="textRect"></param>
	/// <param name="transparent"></param>
	/// <param name="data"></param>
	internal override void DrawImageTransformed(RectangleF rectF, RectangleF textRect, TransformMatrix transparent, byte[] data)
	{
		ChartElement tGr = new ChartElement();
		PointF pt = new PointF(textRect.Left, textRect.Top);
		SizeF sz = new SizeF(textRect.Width, textRect.Height);
		ImageData textImage = new ImageData(pt, sz, data);
		tGr.Add(textImage);
		tGr.SetTransform(GetDeviceContext().GetState().GetClip().GetMatrix().Clone());
		// Prepend makes the given matrix act on image coordinates before the clip matrix.
		tGr.GetTransform().Multiply(transparent, MatrixOrder.Prepend);

		draw_graphics(tGr);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rPath"></param>
	/// <param name="usePen"></param>
	/// <param name="useBrush"></param>
	private void draw_shape(Canvas2 rPath, bool usePen, bool useBrush)
	{
		draw_shape(rPath, usePen, useBrush, false);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rPath"></param>
	/// <param name="usePen"></param>
	/// <param name="useBrush"></param>
	/// <param name="useBackground"></param>
	private void draw_shape(Canvas2 rPath, bool usePen, bool useBrush, bool useBackground)
	{
		GraphicsState2 state = GetDeviceContext().GetState();
		// The pen is copied through CloneStyle; the brush is taken from the state as is.
		LineStyle pen = usePen ? CloneStyle(state.GetPen()) : null;
		Brush2 brush = useBrush ? state.GetBrush() : null;

		// The background swap only happens when the brush was requested and the state has one.
		if (useBackground && brush != null)
		{
			brush = new BrushElement(state.GetBackground());
		}

		draw_path(rPath, pen, brush);
	}

	/// <summary>
	/// Copies a line style.
	/// </summary>
	/// <param name="source"></param>
	/// <returns></returns>
	public static LineStyle CloneStyle(LineStyle source)
	{
		// A null source gives null.
		if (source == null)
		{
			return null;
		}

		LineStyle result = null;
		try
		{
			// A non-zero Kind builds the copy from the brush; zero builds it from the color.
			if (source.Kind != 0)
			{
				result = new LineStyle(source.GetBrush(), source.GetWidth());
			}
			else
			{
				result = new LineStyle(source.GetColor(), source.GetWidth());
			}

			if (source.GetBrush() != null)
			{
				result.Set(source.GetBrush());
			}

			result.Set(source.GetLineJoin());
			result.Apply(source.GetMiterLimit());
			result.Set(source.GetStartCap());
			result.Apply(source.GetEndCap());

			// The dash pattern is copied only for non-zero dash styles.
			if (source.GetDashStyle() != 0)
			{
				result.Apply(source.GetDashPattern());
			}

			result.Set(source.GetDashStyle());
			result.Set(source.GetDashCap());
			result.Set(source.GetDashOffset());
			result.Kind = source.Kind;
		}
		catch
		{
		}

		return result;
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rPath"></param>
	/// <param name="pen"></param>
	/// <param name="brush"></param>
	private void draw_path(Canvas2 rPath, LineStyle pen, Brush2 brush)
	{
		// With neither pen nor brush there is nothing to draw, so the shape is dropped.
		if (pen == null && brush == null)
		{
			return;
		}

		rPath.Append(pen);
		rPath.Append(brush);
		GraphicsState2 state = GetDeviceContext().GetState();
		// Fill mode and clip matrix come from the state when the shape is drawn.
		rPath.Append(BrushFactory.FromFillMode(state.GetFillMode()));
		rPath.Append(state.GetClip().GetMatrix().Clone());
		draw_graphics(rPath);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="fillMode"></param>
	internal override void SetFillMode(GdiFillMode fillMode)
	{
		// Outside a path nothing happens; inside one, the state's fill mode is appended to the
		// pending canvas.
		if (inPath)
		{
			pathCanvas.Append(BrushFactory.FromFillMode(GetDeviceContext().GetState().GetFillMode()));
		}
	}

	/// <summary>
	/// creates the current figure if there is none.
	/// </summary>
	private void EnsurePath()
	{
		if (path_ == null)
		{
			// In current-point mode a new figure starts at the current point.
			path_ = useCurrentPoint ? new ElementGroup(CurrentPoint) : new ElementGroup();
		}
	}

	internal override void CloseFigure()
	{
		// Closes the open figure and moves it into the pending canvas.
		Flush(true);
	}

	internal override void BeginPath()
	{
		inPath = true;
		pathCanvas = new Canvas2();
		// Drops any figure left open from before.
		path_ = null;
	}

	internal override void EndPath()
	{
		// The open figure is kept unclosed; pathCanvas survives EndPath so a later fill, stroke or
		// clip call can use it.
		Flush(false);
		AttachTransform();
		inPath = false;
	}

	internal override void UpdateClip()
	{
		AttachTransform();
	}

	private void AttachTransform()
	{
		// Only the first call while a path is open, before the canvas has a transform, fixes the
		// clip matrix.
		if (inPath && TransformMatrix.AreEqual(pathCanvas.GetTransform(), null))
		{
			pathCanvas.Append(GetDeviceContext().GetState().GetClip().GetMatrix().Clone());
		}
	}

	public override void Flush(bool close)
	{
		if (path_ == null)
		{
			return;
		}

		// close decides whether the figure is finished as closed.
		path_.Finish(close);

		// In current-point mode a canvas is created here if none is pending, for example after
		// DrawBezier outside a path.
		if (pathCanvas == null && useCurrentPoint)
		{
			pathCanvas = new Canvas2();
		}

		pathCanvas.Add(path_);
		path_ = null;
	}

	internal override void FillPath()
	{
		Brush2 brush = GetDeviceContext().GetState().GetBrush();
		// Needs both a pending canvas and a state brush; otherwise the canvas stays pending.
		if (pathCanvas == null || brush == null)
		{
			return;
		}

		// Filling closes the open figure first.
		Flush(true);
		pathCanvas.Append(brush);
		RenderPath();
	}

	internal override void SelectClip()
	{
		LineStyle pen = GetDeviceContext().GetState().GetPen();
		// Needs a pending canvas and a pen; the open figure is flushed unclosed and then stroked.
		if (pathCanvas == null || pen == null)
		{
			return;
		}

		Flush(false);
		pathCanvas.Append(pen);
		RenderPath();
	}

	internal override void StrokeAndFillPath()
	{
		Brush2 brush = GetDeviceContext().GetState().GetBrush();
		LineStyle pen = GetDeviceContext().GetState().GetPen();
		if (pathCanvas == null)
		{
			return;
		}
		// Draws with whichever of brush and pen exist; with neither, the canvas stays pending.
		if (brush == null && pen == null)
		{
			return;
		}

		Flush(false);
		pathCanvas.Append(brush);
		pathCanvas.Append(pen);
		RenderPath();
	}

	private void RenderPath()
	{
		draw_graphics(pathCanvas);
		// Clearing the canvas means the next path operation needs a new BeginPath, or a
		// current-point Flush, to create one.
		pathCanvas = null;
	}

	internal override void CombineRegion(GdiRegionMode mode)
	{
		if (pathCanvas == null)
		{
			return;
		}

		// The closed figures are merged into the clip using mode and discarded without drawing.
		Flush(true);
		GetDeviceContext().GetState().CombineClip(pathCanvas, mode);
		pathCanvas = null;
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="drawable"></param>
	private void draw_graphics(IDrawable drawable)
	{
		ChartElement element = new ChartElement();
		// Each drawable is wrapped with the current page transform and appended to the root in
		// call order.
		element.SetTransform(GetDeviceContext().GetState().GetPageTransform());
		element.Add(drawable);
		graphics_.Add(element);
	}
}
