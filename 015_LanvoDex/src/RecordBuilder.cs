/*
 * Turns metafile drawing-record parameters into DrawingElement or GraphicsPath2 objects. Fonts,
 * formats, pens, paths and regions referenced by id are resolved through Surface().antw, which
 * goes through context.PathHandler(). Path builders create geometry with PathFactory and then
 * attach a pen and brush in ApplyStyle. The constructor fixes a scale from the canvas width
 * relative to the document bounds width, and string records use it to scale fonts.
 */
using System.Collections;
internal class RecordBuilder
{
	/// <summary>
	/// A pen id equal to this sentinel means no pen, so GetPen returns null without a lookup.
	/// </summary>
	public const int MaxValue = int.MaxValue;
	private readonly RenderContext context;
	/// <summary>
	/// Stays 1 unless the constructor computes another ratio. A value of 1 means fonts are left
	/// unscaled.
	/// </summary>
	private readonly float scale = 1f;
	public RecordBuilder(RenderContext renderContext)
	{
		context = renderContext;
		System.Drawing.RectangleF documentBounds = context.Document().aexl();
		// Example: a canvas vxd width of 200 over a document width of 100 gives scale 2. The
		// document bounds width must be nonzero for the ratio to be finite.
		scale = context.Canvas().vxd.Width / documentBounds.Width;
	}
	public DrawingSurface Surface()
	{
		return context.PathHandler();
	}
	/// <summary>
	/// The bounds are first converted by adjb for the given unit. The converted bounds then feed
	/// both the matrix built with sourceRect and the path passed to Fill, and source.twi() becomes
	/// the child.
	/// </summary>
	public DrawingElement BuildImageRecord(ElementSource source, int imageId, System.Drawing.RectangleF bounds, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType unit, System.Drawing.RectangleF sourceRect)
	{
		bounds = context.Units().adjb(bounds, unit);
		DrawingElement element = new  DrawingElement();
		element.hvf(source.twi());
		element.Next(TransformMatrix.agyn(bounds, sourceRect));
		element.Fill(GraphicsPath2.hvq(bounds));
		return element;
	}
	/// <summary>
	/// Same steps as BuildImageRecord, except the matrix is built from the converted bounds and the
	/// given points.
	/// </summary>
	public DrawingElement BuildPolygonRecord(ElementSource source, int imageId, System.Drawing.RectangleF bounds, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType unit, System.Drawing.PointF[] points)
	{
		bounds = context.Units().adjb(bounds, unit);
		DrawingElement element = new  DrawingElement();
		element.hvf(source.twi());
		element.Next(TransformMatrix.agyn(bounds, points));
		element.Fill(GraphicsPath2.hvq(bounds));
		return element;
	}
	public DrawingElement BuildStringRecord(string text, System.Drawing.RectangleF layoutRect, int formatId, DrawState state, int fontId)
	{
		FontMetrics2 font = (FontMetrics2)Surface().antw(fontId);
		// An unresolved font id yields no element at all.
		if (font == null)
		{
			return null;
		}
		// Fonts whose IsModified is already set are not scaled again here.
		if (scale != 1f && !font.IsModified)
		{
			font.Scale(scale);
		}
		StringFormat2 format = (StringFormat2)Surface().antw(formatId);
		// A missing format falls back to a new default StringFormat2 rather than failing.
		if (format == null)
		{
			format = new  StringFormat2();
		}
		Brush2 brush = state.alex();
		string recordName = MetafileRecordNameLookup.GetEmfPlusRecordName(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawString);
		if (format.agqj())
		{
			// The unsupported option only produces a warning, and the text is still laid out.
			context.ReportWarningWithArg("Unsupported string format option.", recordName);
		}
		TextRun3 run = new  TextRun3(text, format, brush, font, layoutRect.IsEmpty);
		System.Drawing.RectangleF bounds = layoutRect;
		// An empty layout rectangle, or agqm, keeps the location but makes the layout box
		// float.MaxValue wide and high.
		if (layoutRect.IsEmpty || format.agqm())
		{
			bounds = new  System.Drawing.RectangleF(layoutRect.Location, new System.Drawing.SizeF(float.MaxValue, float.MaxValue));
		}
		// When agqk is set, width and height are swapped before layout, and the rotation below
		// turns the result back.
		if (format.agqk())
		{
			bounds = new  System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Height, bounds.Width));
		}
		TextLayoutBuilder builder = new  TextLayoutBuilder();
		builder.abld(run, bounds, new  NodeFactory(), context.Active());
		DrawingElement result = builder.able();
		if (format.agqk())
		{
			// A TransformMatrix is installed first when Source compares to null via agyp, so the
			// rotation has a matrix to act on.
			if (TransformMatrix.agyp(result.Source, null))
			{
				result.Next(new  TransformMatrix());
			}
			result.Source.agyn(90f, layoutRect.Location);
			TransformMatrix transform = result.Source;
			// The result is rotated 90 degrees about the layout location and then shifted along X.
			// Example: a layout width of 50 shifts by 50; a width of 0 shifts by the font's
			// TotalHeight instead.
			float offset = (layoutRect.Width > 0f) ? layoutRect.Width : font.TotalHeight;
			transform.agyn(offset, 0f, System.Drawing.Drawing2D.MatrixOrder.Append);
		}
		// Clipping is skipped when agqd is set or no layout box was given. Otherwise the text
		// becomes the child of an element whose Fill path is layoutRect.
		if (format.agqd() || layoutRect.IsEmpty)
		{
			return result;
		}
		DrawingElement clipped = new  DrawingElement();
		clipped.Fill(GraphicsPath2.hvq(layoutRect));
		clipped.hvf(result);
		return clipped;
	}
	public DrawingElement BuildDriverStringRecord(string text, FontMetrics2 font, System.Drawing.PointF[] positions, DrawState state, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusDriverStringOptions options, TransformMatrix transform)
	{
		// Null is returned when agyf() of the transform is exactly 0 or the text is empty.
		if (transform.agyf() == 0d)
		{
			return null;
		}
		if (!CommonHelpers.IsNotEmpty(text))
		{
			return null;
		}
		Brush2 brush = state.alex();
		// Vertical text rotates the transform by 90 degrees and moves every position left by the
		// font's Descent.
		if ((options & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusDriverStringOptions.Vertical)!=0)
		{
			transform.agyn(90f);
			new  TransformMatrix(1f, 0f, 0f, 1f, 0f - font.Descent, 0f).agyn(positions);
		}
		// Positions pass through transform.agyo() here, while the element itself later receives
		// transform.
		transform.agyo().agyn(positions);
		System.Collections.ArrayList origins = new  System.Collections.ArrayList();
		if ((options & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusDriverStringOptions.RealizedAdvance)==0)
		{
			// Each code point takes the position at the current index. The index advances by 2
			// when BitUtil.absv is true, otherwise by 1. Example: three code points with the
			// second flagged use positions 0, 1 and 3, so positions must be long enough for that.
			int index = 0;
			foreach (int codePoint in new  CodePointEnumerable(text))
			{
				origins.Add(positions[index]);
				if (BitUtil.absv(codePoint))
				{
					index += 2;
				}
				else
				{
					index++;
				}
			}
		}
		else
		{
			// Only positions[0] is used, and each next origin moves right by the measured glyph.
			// Example: from (10,0) with advances 5 and 7, the origins are (10,0), (15,0) and
			// (22,0).
			System.Drawing.PointF origin = positions[0];
			foreach (int codePoint in new  CodePointEnumerable(text))
			{
				origins.Add(origin);
				float advance = font.MeasureGlyph(codePoint);
				origin = new  System.Drawing.PointF(origin.X + advance, origin.Y);
			}
		}
		DrawingElement element = new  DrawingElement();
		element.Next(transform);
		int glyphIndex = 0;
		// This third walk over the text must yield the same code points as the walk that filled
		// origins, one origin per glyph.
		foreach (int codePoint in new  CodePointEnumerable(text))
		{
			System.Drawing.PointF glyphOrigin = (System.Drawing.PointF)origins[glyphIndex++];
			TextRun5 glyph = new  TextRun5(font, brush, glyphOrigin, BitUtil.absu(codePoint), 0f);
			element.hvf(glyph);
		}
		return element;
	}
	public GraphicsPath2 BuildPathRecord(System.Drawing.PointF[] points, int start, int count, float tension, int penId)
	{
		GraphicsPath2 path = PathFactory.xny(points, start, count, tension);
		// A null state means no brush, so this path gets only the pen.
		ApplyStyle(path, penId, null);
		return path;
	}
	public GraphicsPath2 BuildCurveRecord(System.Drawing.PointF[] points, float tension, int penId, DrawState state)
	{
		GraphicsPath2 path = PathFactory.xny(points, tension);
		ApplyStyle(path, penId, state);
		return path;
	}
	public GraphicsPath2 BuildPolylineRecord(System.Drawing.PointF[] points, int penId, DrawState state)
	{
		GraphicsPath2 path = PathFactory.xnx(points);
		ApplyStyle(path, penId, state);
		return path;
	}
	public GraphicsPath2 BuildRectangleRecord(System.Drawing.RectangleF rect, float startAngle, float sweepAngle, int penId, DrawState state)
	{
		GraphicsPath2 path = PathFactory.xnx(rect, startAngle, sweepAngle);
		ApplyStyle(path, penId, state);
		return path;
	}
	public GraphicsPath2 BuildArcRecord(System.Drawing.RectangleF rect, float startAngle, float sweepAngle, int penId, DrawState state)
	{
		GraphicsPath2 path = PathFactory.xny(rect, startAngle, sweepAngle);
		ApplyStyle(path, penId, state);
		return path;
	}
	public GraphicsPath2 BuildClippedRectRecord(System.Drawing.RectangleF rect, int penId, DrawState state)
	{
		GraphicsPath2 path = PathFactory.xnx(rect);
		ApplyStyle(path, penId, state);
		return path;
	}
	public GraphicsPath2 BuildRecordById(int pathId, int penId, DrawState state)
	{
		GraphicsPath2 path = (GraphicsPath2)Surface().antw(pathId);
		if (path == null)
		{
			return null;
		}
		// Styling goes onto the path returned by hvt, not onto the object stored under pathId.
		path = path.hvt();
		ApplyStyle(path, penId, state);
		return path;
	}
	public GraphicsPath2 BuildRegionRecord(int regionId, DrawState state)
	{
		System.Drawing.Region region = (System.Drawing.Region)Surface().antw(regionId);
		if (region == null)
		{
			return null;
		}
		GraphicsPath2 path = RegionFactory.afcr(region);
		// Regions receive only a brush and never a pen.
		path.hvo(GetBrush(state));
		return path;
	}
	public GraphicsPath2 BuildClosedPathRecord(System.Drawing.PointF[] points, bool closed, int penId, DrawState state)
	{
		GraphicsPath2 path = PathFactory.xnx(points, closed);
		ApplyStyle(path, penId, state);
		return path;
	}
	public GraphicsPath2 BuildRectanglesRecord(System.Drawing.RectangleF[] rects, int penId, DrawState state)
	{
		// Every rectangle becomes its own segment in one path. An empty array still yields a
		// styled, empty path.
		GraphicsPath2 path = new  GraphicsPath2();
		System.Drawing.RectangleF[] array = rects;
		System.Drawing.RectangleF rectangleF=default(System.Drawing.RectangleF);
		for (int i = 0; i < array.Length; i++)
		{
			rectangleF = array[i];
			path.hvf(PathSegment3.FromRectangle(rectangleF));
		}
		ApplyStyle(path, penId, state);
		return path;
	}
	/// <summary>
	/// The pen is attached before the brush. A null path is ignored, and a null state gives a null
	/// brush.
	/// </summary>
	private void ApplyStyle(GraphicsPath2 path, int penId, DrawState state)
	{
		if (path == null)
		{
			return;
		}
		path.hvo(GetPen(penId));
		path.hvo(GetBrush(state));
	}
	private Brush2 GetBrush(DrawState state)
	{
		return state?.alex();
	}
	private Pen2 GetPen(int penId)
	{
		if (penId == int.MaxValue)
		{
			return null;
		}
		return (Pen2)Surface().antw(penId);
	}
}
