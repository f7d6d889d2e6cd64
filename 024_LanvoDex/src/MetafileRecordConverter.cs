/*
 * Converts metafile drawing-record data into layout nodes and styled paths, looking up fonts,
 * string formats, pens, paths and regions by id in the render context's resource table. The
 * constructor fixes a scale factor from the page width against the frame width, and text building
 * applies it to fonts. Text records go through font fallback, vertical rotation and optional
 * clipping. Driver strings place one text element per code point. Shape methods build a path and
 * then style it through ApplyStyle, which resolves the pen id and takes the brush from the
 * attributes.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileRecordConverter {
	/// <summary>
	/// GetPen treats this id as "no pen" and returns null instead of looking it up.
	/// </summary>
	public const int UnlimitedCount = 2147483647;
	private readonly RenderContext context;
	private readonly float scaleFactor = 1f;

	public MetafileRecordConverter(RenderContext renderContext) {
		context = renderContext;
		RectangleF bounds = context.GetFrame().GetBounds();
		if (context.GetOptions().IsPointUnits) {
			// In point units, the page width is first converted from 72 to 96 per inch. For
			// example, page 612 and frame 816 give 612·96/72/816 = 1.
			scaleFactor = context.GetPage().Bounds.Width * 96f / 72f / context.GetFrame().GetBounds().Width;
			return;
		}
		scaleFactor = context.GetPage().Bounds.Width / bounds.Width;
	}

	public ResourceTable GetResourceTable() {
		return context.GetResources();
	}

	public LayoutNode BuildRectanglePath(MetafileRecord record, int flags, RectangleF bounds, EmfPlusUnitType unit, RectangleF target) {
		bounds = context.GetUnitConverter().ToPageUnits(bounds, unit);
		LayoutNode node = new LayoutNode();
		node.Add(record.GetContent());
		// The transform maps the converted bounds onto the target rectangle, and the attached
		// rectangle path uses the same page-unit bounds.
		node.Marker(TransformMatrix.FromRectangles(bounds, target));
		node.Sibling(ChartPath.FromRectangle(bounds));
		return node;
	}

	public LayoutNode BuildPolygonPath(MetafileRecord record, int flags, RectangleF bounds, EmfPlusUnitType unit, PointF[] target) {
		bounds = context.GetUnitConverter().ToPageUnits(bounds, unit);
		LayoutNode node = new LayoutNode();
		node.Add(record.GetContent());
		node.Marker(TransformMatrix.FromParallelogram(bounds, target));
		node.Sibling(ChartPath.FromRectangle(bounds));
		return node;
	}

	public LayoutNode BuildTextElement(string text, RectangleF layoutRect, int formatId, DrawingAttributes attributes, int fontId) {
		ScaledFont font = (ScaledFont)GetResourceTable().Get(fontId);
		if (font == null) return null;
		// Up to three fallback fonts are tried in turn, and the first one that is non-null and
		// contains every glyph of the text is kept. If none qualifies, the resource font stays in
		// use.
		if (!font.Font().ContainsGlyphs(text)) {
			ScaledFont fallback = GraphicsProvider.Instance().CreateFont(PdfNamedAction.DecodeString("", 2), font.Size(), font.Style(), PdfNamedAction.DecodeString("", 2));
			if (fallback != null && fallback.Font().ContainsGlyphs(text)) {
				font = fallback;
			} else {
				fallback = GraphicsProvider.Instance().CreateFont(PdfNamedAction.DecodeString("", 2), font.Size(), font.Style(), PdfNamedAction.DecodeString("", 2));
				if (fallback != null && fallback.Font().ContainsGlyphs(text)) {
					font = fallback;
				} else {
					fallback = GraphicsProvider.Instance().CreateFont(PdfNamedAction.DecodeString("", 2), font.Size(), font.Style(), PdfNamedAction.DecodeString("", 2));
					if (fallback != null && fallback.Font().ContainsGlyphs(text)) font = fallback;
				}
			}
		}
		// The font comes from the shared resource table, so the IsScaled check stops a later
		// record from scaling an already scaled font a second time.
		if (scaleFactor != 1f && !font.IsScaled()) font.Scale(scaleFactor);
		LayoutState2 format = (LayoutState2)GetResourceTable().Get(formatId);
		if (format == null) format = new LayoutState2();
		Brush2 brush = attributes.GetBrush();
		string recordName = MetafileRecordNames.GetEmfPlusRecordName(GdiEmfPlusRecordType.EmfPlusDrawString);
		// Unsupported format options only produce a warning, and the text is still built.
		if (format.HasUnsupportedOptions()) context.Warn(PdfNamedAction.DecodeString("", 2), recordName);
		TextRunInfo run = new TextRunInfo(text, format, brush, font, layoutRect.IsEmpty);
		RectangleF frame = layoutRect;
		// An empty layout rectangle or a no-wrap format gives an unbounded frame, so layout never
		// wraps the line.
		if (layoutRect.IsEmpty || format.NoWrap()) {
			frame = new RectangleF(layoutRect.Location, new SizeF(float.MaxValue, float.MaxValue));
		}
		if (format.IsVertical()) {
			// Vertical text is laid out horizontally in a frame with width and height swapped,
			// then rotated below.
			frame = new RectangleF(frame.Location, new SizeF(frame.Height, frame.Width));
		}
		ElementBuilder builder = new ElementBuilder();
		builder.Initialize(run, new TextFrameLayoutHost(frame));
		LayoutNode result = builder.Build();
		if (format.IsVertical()) {
			if (TransformMatrix.AreEqual(result.Primary(), null)) result.Marker(new TransformMatrix());
			result.Primary().RotateAt(90f, layoutRect.Location);
			TransformMatrix transform = result.Primary();
			// Rotating 90° about the location swings the text to the left of it, so it is shifted
			// right by the layout width. When the width is zero, the shift is one line height
			// instead.
			float offset = layoutRect.Width > 0f ? layoutRect.Width : font.LineHeight();
			transform.Translate(offset, 0f, MatrixOrder.Append);
		}
		// Clipping is skipped for no-clip formats and for empty rectangles, because an empty
		// rectangle would clip away everything.
		if (format.NoClip() || layoutRect.IsEmpty) return result;
		LayoutNode clipped = new LayoutNode();
		clipped.Sibling(ChartPath.FromRectangle(layoutRect));
		clipped.Add(result);
		return clipped;
	}

	public LayoutNode BuildDriverString(string text, ScaledFont font, PointF[] points, DrawingAttributes attributes, EmfPlusDriverStringOptions options, TransformMatrix transform) {
		// A zero determinant means the transform has no inverse, which the point mapping below
		// needs, so nothing is drawn.
		if (transform.GetDeterminant() == 0d) return null;
		if (!Guard.HasText(text)) return null;
		Brush2 brush = attributes.GetBrush();
		if ((options & EmfPlusDriverStringOptions.Vertical) != 0) {
			transform.Rotate(90f);
			new TransformMatrix(1f, 0f, 0f, 1f, -font.Descent(), 0f).TransformPoints(points);
		}
		// Points are mapped back through the inverse so that the node's transform, set below, maps
		// them forward to their original places.
		transform.GetInverse().TransformPoints(points);
		ArrayList positions = new ArrayList();
		// With realized advance, only the first point is used, and each later position adds the
		// previous glyph's width. For example, a start of (10,20) with widths 5 and 7 yields
		// (10,20), (15,20) and (22,20).
		if ((options & EmfPlusDriverStringOptions.RealizedAdvance) != 0) {
			PointF current = points[0];
			foreach (int codePoint in new StringCharEnumerable(text)) {
				positions.Add(current);
				float advance = font.GetGlyphWidth(codePoint);
				current = new PointF(current.X + advance, current.Y);
			}
		} else {
			// Otherwise there is one point per UTF-16 unit, and a surrogate pair takes two entries
			// but uses only the first.
			int index = 0;
			foreach (int codePoint in new StringCharEnumerable(text)) {
				positions.Add(points[index]);
				index += CharConverter.IsSurrogatePair(codePoint) ? 2 : 1;
			}
		}
		LayoutNode node = new LayoutNode();
		node.Marker(transform);
		int next = 0;
		// Both loops add one position per code point in the same enumeration order, so the index
		// lines up with each glyph.
		foreach (int codePoint in new StringCharEnumerable(text)) {
			PointF position = (PointF)positions[next++];
			TextElement element = new TextElement(font, brush, position, CharConverter.ToText(codePoint), 0f);
			node.Add(element);
		}
		return node;
	}

	public ChartPath CreateCurveElement(PointF[] points, int offset, int count, float tension, int penId) {
		ChartPath path = PathBuilderFactory.CreateCurve(points, offset, count, tension);
		ApplyStyle(path, penId, null);
		return path;
	}

	public ChartPath CreateTensionedCurve(PointF[] points, float tension, int penId, DrawingAttributes attributes) {
		ChartPath path = PathBuilderFactory.CreateTensionedCurve(points, tension);
		ApplyStyle(path, penId, attributes);
		return path;
	}

	public ChartPath CreatePolygonElement(PointF[] points, int penId, DrawingAttributes attributes) {
		ChartPath path = PathBuilderFactory.CreatePolygon(points);
		ApplyStyle(path, penId, attributes);
		return path;
	}

	public ChartPath CreateEllipseElement(RectangleF bounds, float startAngle, float sweepAngle, int penId, DrawingAttributes attributes) {
		ChartPath path = PathBuilderFactory.CreateEllipse(bounds, startAngle, sweepAngle);
		ApplyStyle(path, penId, attributes);
		return path;
	}

	public ChartPath CreateRectangleElement(RectangleF bounds, float first, float second, int penId, DrawingAttributes attributes) {
		ChartPath path = PathBuilderFactory.CreateRoundedRectangle(bounds, first, second);
		ApplyStyle(path, penId, attributes);
		return path;
	}

	public ChartPath CreateRectangleFromBounds(RectangleF bounds, int penId, DrawingAttributes attributes) {
		ChartPath path = PathBuilderFactory.CreateRectangle(bounds);
		ApplyStyle(path, penId, attributes);
		return path;
	}

	public ChartPath CreateElementFromCache(int pathId, int penId, DrawingAttributes attributes) {
		ChartPath path = (ChartPath)GetResourceTable().Get(pathId);
		if (path == null) return null;
		// The clone is styled rather than the table's entry, so the stored path is not given this
		// call's pen and brush.
		path = path.Clone();
		ApplyStyle(path, penId, attributes);
		return path;
	}

	public ChartPath CreateRegionElement(int regionId, DrawingAttributes attributes) {
		Region region = (Region)GetResourceTable().Get(regionId);
		if (region == null) return null;
		ChartPath path = RegionReader.ToRegionPaths(region);
		path.SetBrush(GetBrush(attributes));
		return path;
	}

	public ChartPath CreateClosedCurveElement(PointF[] points, bool closed, int penId, DrawingAttributes attributes) {
		ChartPath path = PathBuilderFactory.CreateClosedCurve(points, closed);
		ApplyStyle(path, penId, attributes);
		return path;
	}

	public ChartPath CreateRectangleGroupElement(RectangleF[] rectangles, int penId, DrawingAttributes attributes) {
		ChartPath path = new ChartPath();
		foreach (RectangleF rectangle in rectangles) {
			path.Add(PathFigure2.FromRectangle(rectangle));
		}
		ApplyStyle(path, penId, attributes);
		return path;
	}

	/// <summary>
	/// A null path is ignored. Null attributes set a null brush, and the unlimited pen id sets a
	/// null pen.
	/// </summary>
	private void ApplyStyle(ChartPath path, int penId, DrawingAttributes attributes) {
		if (path == null) return;
		path.SetPen(GetPen(penId));
		path.SetBrush(GetBrush(attributes));
	}

	private Brush2 GetBrush(DrawingAttributes attributes) {
		if (attributes == null) return null;
		return attributes.GetBrush();
	}

	private Pen2 GetPen(int penId) {
		if (penId == UnlimitedCount) return null;
		return (Pen2)GetResourceTable().Get(penId);
	}
}
