/*
 * Converts metafile drawing records into a tree of ElementNode3 nodes that hangs under one root,
 * built over the stream's bounds from aezm(). Each drawing call reads the current pen, brush,
 * colours and transform from the PlayerState returned by hze().poi(), turns its shape into an
 * ExtensionData path or another element, and appends it through AddElement. Between BeginPath and
 * EndPath, line and polygon calls instead add figures to a pending PathBuilder. Each figure is
 * flushed into a shared path container, which the ClipTo and SelectClipPath calls later emit or
 * hand to the state. The ablj option chooses between the paired PathFactory variants and decides
 * whether new builders start at the current point.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

internal partial class MetafilePathPlayer : RecordPlayerBase
{
	internal MetafilePathPlayer(ByteArrayStream stream, SizeF targetSize, bool flag, PlayerOptions options) : base(stream, flag)
	{
		able = stream;
		abld = targetSize;
		ablj = options.anxq();
		InitializeRoot();
	}

	internal PointF GetCurrentPoint()
	{
		return hze().poh();
	}

	internal void SetCurrentPoint(PointF point)
	{
		hze().poi(point);
	}

	/// <summary>
	/// Maps the stream bounds onto the target size: each axis is scaled by target over bounds, and
	/// a translation by the negative bounds origin is prepended so it applies first. For example,
	/// bounds (10,20,100,50) and a 200x100 target send (10,20) to (0,0) and (110,70) to (200,100).
	/// </summary>
	internal ElementNode3 GetScaleTransform()
	{
		float num;
		float num2;
		SizeF size = abld;
		num = size.Width / able.aezm().Width;
		num2 = abld.Height / able.aezm().Height;
		ablg.Style = new ChartTransform(num, 0f, 0f, num2, 0f, 0f);
		ablg.Style.ahbp(-able.aezm().X, -able.aezm().Y, MatrixOrder.Prepend);
		return ablg;
	}

	internal ElementNode3 ClearTransform()
	{
		ablg.Style = null;
		return ablg;
	}

	public void ResetState()
	{
		InitializeRoot();
	}

	/// <summary>
	/// Replaces the root, which drops every element added so far; this is why ResetState calls it.
	/// </summary>
	private void InitializeRoot()
	{
		ablg = new ElementNode3();
		ablg.Extension = ExtensionData.hwi(able.aezm());
	}

	/// <summary>
	/// When the UpdateCP alignment flag is set, the passed origin is ignored and the current point
	/// is used and then advanced past the text. The background is added before the text, so the
	/// text lies above it in the root's child order.
	/// </summary>
	internal override void DrawText(PointF origin, string text, SizeF[] advances, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
	{
		PlayerState state = hze().poi();
		bool updateCurrentPoint = (state.pnj() & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTextAlign.UpdateCP) != 0;
		text = ConvertText(text);
		if (advances == null)
		{
			advances = MeasureCharacters(text);
		}
		// Measured advances carry zero height, so for widths 5, 6 and 7 the sum is (18,0) and the
		// box becomes (18, line height).
		SizeF textSize = SumSizes(advances);
		SizeF boxSize = AddLineHeight(textSize);
		if (updateCurrentPoint)
		{
			origin = hze().poh();
			hze().poi(AlignmentUtil.ykh(origin, textSize));
		}
		ChartTransform transform = state.pnh(origin, boxSize, graphicsMode, scaleX, scaleY);
		DrawTextBackground(boxSize, transform);
		DrawTextElement(text, advances, transform, graphicsMode, scaleX, scaleY);
	}

	private string ConvertText(string text)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (int code in new CharSequence(text))
		{
			// Control codes are dropped, so the converted text can be shorter than the input and
			// no longer line up with caller-supplied advances.
			stringBuilder.Append(IsControlCharacter(code) ? "" : CharConverter.abwo(code));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// True for 0 to 31 and 128 to 159; so 9 and 130 are dropped, while 65, 160 and negative codes
	/// are kept.
	/// </summary>
	private bool IsControlCharacter(int code)
	{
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

	private SizeF[] MeasureCharacters(string text)
	{
		ArrayList arrayList = new ArrayList();
		foreach (int code in new CharSequence(text))
		{
			// Only the width of each measured character is kept, one entry per code in the same
			// order ConvertText walks them.
			SizeF sizeF = hze().poi().pnh(CharConverter.abwo(code));
			arrayList.Add(new SizeF(sizeF.Width, 0f));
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

	private SizeF AddLineHeight(SizeF size)
	{
		return new SizeF(size.Width, size.Height + hze().poi().pnd().wgo());
	}

	private void DrawTextElement(string text, SizeF[] advances, ChartTransform transform, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
	{
		PlayerState state = hze().poi();
		ElementNode3 node = new ElementNode3();
		node.Style = transform;
		TextElement contentExtension = new TextElement(state.pnd(), state.pni(), ColorValue.ycb, default(PointF), text, 0f);
		node.hvx(contentExtension);
		AddElement(node);
	}

	private void DrawTextBackground(SizeF size, ChartTransform transform)
	{
		// No background rectangle is added when ycd() of the pne() colour is zero.
		if (hze().poi().pne().ycd() == 0)
		{
			return;
		}
		ExtensionData background = CreateTextBounds(default(PointF), size);
		background.hwg(new SolidBrush2(hze().poi().pne()));
		background.hwg(transform.ahbz());
		AddElement(background);
	}

	private ExtensionData CreateTextBounds(PointF origin, SizeF size)
	{
		// The rectangle's top is raised by wgm() above the origin, so the box starts above the
		// text origin and spans the summed width and line height.
		return ExtensionData.hwi(new RectangleF(new PointF(origin.X, origin.Y - hze().poi().pnd().wgm()), size));
	}

	internal override void SetPixel(PointF point, ColorValue color)
	{
		// A path from the point to itself, stroked with a pen of the given colour, stands for one
		// pixel.
		ExtensionData val = ExtensionData.__n6b86b273ff34fce19d6b804e(point, point);
		AddStyledPath(val, new PdfPen2(color), null);
	}

	internal override void LineTo(PointF point)
	{
		// Outside a path bracket the segment from the current point is drawn at once, stroked but
		// not filled; inside one it extends the pending figure.
		if (!ablf)
		{
			ExtensionData line = ExtensionData.__n6b86b273ff34fce19d6b804e(hze().poh(), point);
			AddPath(line, true, false);
			return;
		}
		EnsurePathBuilder();
		PointF[] array = new PointF[2]
		{
			hze().poh(),
			point
		};
		if (!ablj)
		{
			ablh.mzu(array);
			return;
		}
		PathBuilder.mzr(ref ablh, array);
	}

	internal override void FillRectangle(RectangleF rect)
	{
		ExtensionData val = ExtensionData.hwi(rect);
		AddPath(val, true, true);
	}

	internal override void DrawRectangle(RectangleF rect)
	{
		ExtensionData val = ExtensionData.hwi(rect);
		AddPath(val, false, true);
	}

	internal override void FillRectangleSolid(RectangleF rect)
	{
		ExtensionData val = ExtensionData.hwi(rect);
		AddPath(val, false, true, true);
	}

	internal override void DrawRegion(RecordCollection2 region, PdfPen2 pen, IRenderAttribute brush)
	{
		ExtensionData val = new ExtensionData();
		for (int i = 0; i < region.aewv().Count; i++)
		{
			// Every rectangle of the region becomes its own figure in one path, drawn with the pen
			// and brush given rather than the state's.
			val.hvx(PathBuilder.mzs((RectangleF)region.aewv()[i]));
		}
		AddStyledPath(val, pen, brush);
	}

	internal override void PolylineTo(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		if (!ablf)
		{
			ExtensionData val = ablj ? PathFactory.xrf(points, false) : PathFactory.xre(points, false);
			AddPath(val, true, false);
			return;
		}
		EnsurePathBuilder();
		if (!ablj)
		{
			ablh.mzu(points);
			return;
		}
		PathBuilder.mzr(ref ablh, points);
	}

	internal override void DrawPolyline(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		if (!ablf)
		{
			ExtensionData val = ablj ? PathFactory.xrf(points) : PathFactory.xre(points);
			AddPath(val, true, false);
			return;
		}
		if (!ablj)
		{
			EnsurePathBuilder();
			ablh.mzt(points);
			return;
		}
		// Moving the current point first makes a newly created builder start at the polyline's
		// first point; an existing builder is left as it is.
		SetCurrentPoint(points[0]);
		EnsurePathBuilder();
		PathBuilder.mzs(ref ablh, points);
	}

	internal override void DrawPolyPolyline(PointF[][] lines)
	{
		if (!ablf)
		{
			ExtensionData val = ablj ? PathFactory.xrf(lines, false) : PathFactory.xre(lines, false);
			AddPath(val, true, false);
			return;
		}
		if (!ablj)
		{
			// Each line becomes its own open figure, flushed before the next one starts.
			for (int i = 0; i < lines.Length; i++)
			{
				PointF[] array = lines[i];
				EnsurePathBuilder();
				ablh.mzu(array);
				FlushFigure(false);
			}
			return;
		}
		EnsurePathBuilder();
		for (int j = 0; j < lines.GetLength(0); j++)
		{
			PathBuilder.mzr(ref ablh, lines[j]);
		}
	}

	internal override void PolygonFill(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		// Inside a path bracket without the ablj option, the polygon becomes a closed figure of
		// the pending path instead of being drawn.
		if (ablf && !ablj)
		{
			EnsurePathBuilder();
			ablh.mzu(points);
			FlushFigure(true);
			return;
		}
		ExtensionData val = ablj ? PathFactory.xrf(points, true) : PathFactory.xre(points, true);
		if (ablj)
		{
			// With ablj the first figure of the built path is kept as the pending builder, even
			// outside a path bracket.
			ablh = (PathBuilder)val.hvv(0);
		}
		AddPath(val, true, true);
	}

	internal override void PolyPolygonFill(PointF[][] polygons)
	{
		if (polygons.Length <= 0)
		{
			return;
		}
		if (ablf && !ablj)
		{
			for (int i = 0; i < polygons.Length; i++)
			{
				PointF[] array = polygons[i];
				EnsurePathBuilder();
				ablh.mzu(array);
				FlushFigure(true);
			}
			return;
		}
		ExtensionData val = ablj ? PathFactory.xrf(polygons, true) : PathFactory.xre(polygons, true);
		AddPath(val, true, true);
	}

	internal override void ArcFill(RectangleF rect, PointF start, PointF end)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		ExtensionData val = ablj ? PathFactory.xrh(rect, start, end) : PathFactory.xrg(rect, start, end);
		AddPath(val, true, false);
	}

	internal override void DrawEllipse(RectangleF rect)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		ExtensionData val = ablj ? PathFactory.xrf(rect) : PathFactory.xre(rect);
		AddPath(val, true, true);
	}

	internal override void PieFill(RectangleF rect, PointF start, PointF end)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		ExtensionData val = ablj ? PathFactory.xrk(rect, start, end) : PathFactory.xrj(rect, start, end);
		AddPath(val, true, true);
	}

	internal override void DrawChord(RectangleF rect, PointF start, PointF end)
	{
		ExtensionData val;
		if (!ablj)
		{
			val = PathFactory.xre(rect, start, end);
		}
		else
		{
			val = PathFactory.xrf(rect, start, end);
		}
		AddPath(val, true, true);
	}

	internal override void DrawRoundRectangle(RectangleF rect, SizeF corner)
	{
		ExtensionData val;
		if (!ablj)
		{
			val = PathFactory.xre(rect, corner);
		}
		else
		{
			val = PathFactory.xrf(rect, corner);
		}
		AddPath(val, true, true);
	}

	internal override void DrawImage(RectangleF destination, RectangleF source, byte[] imageData)
	{
		ElementNode3 val = new ElementNode3();
		PointF sourcePoint = new PointF(source.Left, source.Top);
		SizeF sizeOfPart = new SizeF(source.Width, source.Height);
		ImageItem value = new ImageItem(sourcePoint, sizeOfPart, imageData);
		val.hvx(value);
		// The image node takes the state's current transform from ahbz(); only the source part's
		// position and size are stored with the image data.
		val.Style = hze().poi().pmx().ndn().ahbz();
		AddElement(val);
	}

	internal override void DrawImage(RectangleF destination, RectangleF source, ChartTransform transform, byte[] imageData)
	{
		ElementNode3 val = new ElementNode3();
		PointF sourcePoint = new PointF(source.Left, source.Top);
		SizeF sizeOfPart = new SizeF(source.Width, source.Height);
		ImageItem value = new ImageItem(sourcePoint, sizeOfPart, imageData);
		val.hvx(value);
		val.Style = hze().poi().pmx().ndn().ahbz();
		// Prepending makes the record's own transform apply before the state's current transform.
		val.Style.ahbp(transform, MatrixOrder.Prepend);
		AddElement(val);
	}

	private void AddPath(ExtensionData path, bool stroke, bool fill)
	{
		AddPath(path, stroke, fill, false);
	}

	/// <summary>
	/// A pen is attached only when stroking and a brush only when filling. useTextColor swaps a
	/// requested brush for a solid brush of the pne() colour and never adds one when fill is false.
	/// </summary>
	private void AddPath(ExtensionData path, bool stroke, bool fill, bool useTextColor)
	{
		PlayerState state = hze().poi();
		PdfPen2 pen = stroke ? ClonePen(state.pna()) : null;
		IRenderAttribute brush = fill ? state.pnb() : null;
		if (useTextColor && brush != null)
		{
			brush = new SolidBrush2(state.pne());
		}
		AddStyledPath(path, pen, brush);
	}

	/// <summary>
	/// Builds the copy from wfl() when wfa is nonzero and from wfk() otherwise, then copies the
	/// remaining settings across. wfp() is copied only when wfo() is nonzero. A null pen gives
	/// null.
	/// </summary>
	public static PdfPen2 ClonePen(PdfPen2 pen)
	{
		PdfPen2 result = null;
		if (pen == null)
		{
			return null;
		}
		try
		{
			if (pen.wfa != 0)
			{
				result = new PdfPen2(pen.wfl(), pen.wfe());
			}
			else
			{
				result = new PdfPen2(pen.wfk(), pen.wfe());
			}
			if (pen.wfl() != null)
			{
				result.wfe(pen.wfl());
			}
			result.wfe(pen.wfh());
			result.wfh(pen.wfi());
			result.wfe(pen.wfn());
			result.wfh(pen.wfg());
			if (pen.wfo() != 0)
			{
				result.wfh(pen.wfp());
			}
			result.wfe(pen.wfo());
			result.wfe(pen.wfj());
			result.wfe(pen.wfm());
			result.wfa = pen.wfa;
		}
		catch
		{
		}
		return result;
	}

	/// <summary>
	/// Nothing is added when there is neither pen nor brush. Otherwise the path gets the pen, the
	/// brush, the value ColorFactory.alfv derives from the state's pnk(), and the current
	/// transform.
	/// </summary>
	private void AddStyledPath(ExtensionData path, PdfPen2 pen, IRenderAttribute brush)
	{
		if (pen == null && brush == null)
		{
			return;
		}
		path.hwg(pen);
		path.hwg(brush);
		PlayerState val = hze().poi();
		path.hwg(ColorFactory.alfv(val.pnk()));
		path.hwg(val.pmx().ndn().ahbz());
		AddElement(path);
	}

	internal override void SetFillMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode fillMode)
	{
		if (!ablf)
		{
			return;
		}
		// Re-applies the pnk()-derived value to the open path container, and only while a path
		// bracket is active.
		abli.hwg(ColorFactory.alfv(hze().poi().pnk()));
	}

	private void EnsurePathBuilder()
	{
		if (ablh == null)
		{
			// With ablj a new builder starts at the current point, so the first segment added to
			// it is joined to where drawing last stopped.
			ablh = (ablj ? new PathBuilder(GetCurrentPoint()) : new PathBuilder());
		}
	}

	internal override void CloseFigure()
	{
		FlushFigure(true);
	}

	/// <summary>
	/// Starts a fresh path container and discards any unflushed figure from before.
	/// </summary>
	internal override void BeginPath()
	{
		ablf = true;
		abli = new ExtensionData();
		ablh = null;
	}

	/// <summary>
	/// The open figure is flushed unclosed before the transform is set and the bracket flag is
	/// cleared.
	/// </summary>
	internal override void EndPath()
	{
		FlushFigure(false);
		ApplyCurrentTransform();
		ablf = false;
	}

	internal override void ApplyPathTransform()
	{
		ApplyCurrentTransform();
	}

	/// <summary>
	/// Sets the current transform on the path container only inside a bracket and only when ahbr
	/// reports the container's transform equal to null, so a transform already present is kept.
	/// </summary>
	private void ApplyCurrentTransform()
	{
		if (!ablf)
		{
			return;
		}
		if (!ChartTransform.ahbr(abli.__n5feceb66ffc86f38d952786c(), null))
		{
			return;
		}
		abli.hwg(hze().poi().pmx().ndn().ahbz());
	}

	/// <summary>
	/// Does nothing without a pending builder. Otherwise it finishes the figure, closed or open,
	/// moves it into the path container and clears the builder, so the next figure starts a new
	/// builder.
	/// </summary>
	public override void FlushFigure(bool close)
	{
		if (ablh == null)
		{
			return;
		}
		ablh.mzs(close);
		if (abli == null && ablj)
		{
			abli = new ExtensionData();
		}
		abli.hvx(ablh);
		ablh = null;
	}

	/// <summary>
	/// Closes the open figure, attaches the state's brush and emits the path as a drawn element;
	/// without a path or a brush nothing happens.
	/// </summary>
	internal override void ClipToPath()
	{
		IRenderAttribute val = hze().poi().pnb();
		if (abli == null || val == null)
		{
			return;
		}
		FlushFigure(true);
		abli.hwg(val);
		EmitPath();
	}

	internal override void ClipToPen()
	{
		PdfPen2 val = hze().poi().pna();
		if (abli == null || val == null)
		{
			return;
		}
		FlushFigure(false);
		abli.hwg(val);
		EmitPath();
	}

	/// <summary>
	/// Returns only when both brush and pen are null; if just one is present it is still attached,
	/// null or not.
	/// </summary>
	internal override void ClipToPathAndRegion()
	{
		IRenderAttribute val = hze().poi().pnb();
		PdfPen2 val2 = hze().poi().pna();
		if (abli == null)
		{
			return;
		}
		if (val == null && val2 == null)
		{
			return;
		}
		FlushFigure(false);
		abli.hwg(val);
		abli.hwg(val2);
		EmitPath();
	}

	/// <summary>
	/// Clearing the container means later path calls need a new BeginPath to collect into.
	/// </summary>
	private void EmitPath()
	{
		AddElement(abli);
		abli = null;
	}

	internal override void SelectClipPath(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode regionMode)
	{
		if (abli == null)
		{
			return;
		}
		FlushFigure(true);
		// The state takes the finished path with the region mode, and the path is not drawn here.
		hze().poi().pnh(abli, regionMode);
		abli = null;
	}

	/// <summary>
	/// Every element is wrapped in its own node carrying the state's pnx() extension at the time of
	/// the call, then appended to the root in call order.
	/// </summary>
	private void AddElement(ChartDrawingElement element)
	{
		ElementNode3 val = new ElementNode3();
		val.Extension = hze().poi().pnx();
		val.hvx(element);
		ablg.hvx(val);
	}
}
