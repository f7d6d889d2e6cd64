/*
 * Builds drawing elements for EMF+ records: filled rectangles and polygons that map a lazily
 * obtained source into place, text laid out with font fallback and optional rotation and clipping,
 * driver strings as one element per glyph, and styled path geometries. Fonts, formats, paths,
 * regions and pens are fetched by id from the context's object table through Resources. The
 * constructor derives one scale factor from the page width and document bounds, and text building
 * applies it to fonts.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal class MetafileRecordBuilder
{
	public const int MaxCoordinate = 2147483647;

	private readonly MetafileContext context;

	private readonly float scale = 1f;

	public MetafileRecordBuilder(MetafileContext metafileContext)
	{
		context = metafileContext;
		RectangleF bounds = context.Document().GetBounds();
		if (context.RenderState().isExported)
		{
			// Exported output adds a 96/72 factor: page width 612 over bounds width 816 gives 612
			// * 96 / 72 / 816 = 1; otherwise 816 over 816 also gives 1.
			scale = context.ResultCollector().PageSize.Width * 96f / 72f / context.Document().GetBounds().Width;
		}
		else
		{
			scale = context.ResultCollector().PageSize.Width / bounds.Width;
		}
	}

	public ItemTable2 Resources()
	{
		return context.RecordHandler();
	}

	public ChartSeriesElement BuildFillRectRecord(LazyMetafileSource source, int brushId, RectangleF rect, EmfPlusUnitType unit, RectangleF sourceRect)
	{
		// The rectangle is converted from the record's unit first, so the mapping and the clip
		// rectangle use the converted coordinates.
		rect = context.UnitConverter().FromPixelsRectangle(rect, unit);
		ChartSeriesElement group = new ChartSeriesElement();
		group.Add(source.GetSource());
		group.Data = TransformMatrix.CreateMapping(rect, sourceRect);
		group.Parent = PathGeometry2.FromRect2(rect);
		return group;
	}

	public ChartSeriesElement BuildFillPolygonRecord(LazyMetafileSource source, int brushId, RectangleF rect, EmfPlusUnitType unit, PointF[] points)
	{
		rect = context.UnitConverter().FromPixelsRectangle(rect, unit);
		ChartSeriesElement group = new ChartSeriesElement();
		group.Add(source.GetSource());
		group.Data = TransformMatrix.CreateMapping(rect, points);
		group.Parent = PathGeometry2.FromRect2(rect);
		return group;
	}

	public ChartSeriesElement BuildDrawStringRecord(string text, RectangleF layoutRect, int formatId, ObjectReferenceReader brushReader, int fontId)
	{
		// A font id with no table entry yields null and no element is drawn.
		ScaledFont font = (ScaledFont)Resources().GetItem(fontId);
		if (font == null)
		{
			return null;
		}
		// Up to three fallback fonts of the same size and style are tried in turn; the first that
		// has glyphs for the whole text replaces the font, otherwise the original stays.
		if (!font.Typeface.HasGlyphs(text))
		{
			ScaledFont fallback = PdfFontCache.GetInstance().CreateFont("", font.Size, font.Style, "");
			if (fallback != null && fallback.Typeface.HasGlyphs(text))
			{
				font = fallback;
			}
			else
			{
				fallback = PdfFontCache.GetInstance().CreateFont("", font.Size, font.Style, "");
				if (fallback != null && fallback.Typeface.HasGlyphs(text))
				{
					font = fallback;
				}
				else
				{
					fallback = PdfFontCache.GetInstance().CreateFont("", font.Size, font.Style, "");
					if (fallback != null && fallback.Typeface.HasGlyphs(text))
					{
						font = fallback;
					}
				}
			}
		}
		// Scaling is skipped when the factor is 1 or the font already reports IsScaled.
		if (scale != 1f && !font.IsScaled)
		{
			font.Scale(scale);
		}
		TextFormat format = (TextFormat)Resources().GetItem(formatId);
		if (format == null)
		{
			format = new TextFormat();
		}
		PsBrush fontFamily = brushReader.Resolve();
		string recordName = MetafileRecordNames.GetEmfPlusRecordName(GdiEmfPlusRecordType.EmfPlusDrawString);
		// Right-to-left text only raises a warning; it is still laid out the normal way.
		if (format.IsRightToLeft())
		{
			context.ReportWarning("", recordName);
		}
		TextElement3 textDetails = new TextElement3(text, format, fontFamily, font, layoutRect.IsEmpty);
		RectangleF rectangleF = layoutRect;
		// An empty layout rectangle or a no-wrap format gives an unbounded layout area, so lines
		// are not wrapped at the rectangle width.
		if (layoutRect.IsEmpty || format.NoWrap())
		{
			rectangleF = new RectangleF(layoutRect.Location, new SizeF(float.MaxValue, float.MaxValue));
		}
		// Vertical text is laid out with width and height swapped and turned back by the rotation
		// below.
		if (format.IsVertical())
		{
			rectangleF = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Height, rectangleF.Width));
		}
		TextLayoutRenderer layouter = new TextLayoutRenderer();
		layouter.Layout(textDetails, rectangleF, new DefaultResourceSource(), context.IsComplete());
		ChartSeriesElement result = layouter.BuildTextRuns();
		if (format.IsVertical())
		{
			if (TransformMatrix.AreEqual(result.Effect, null))
			{
				result.Data = new TransformMatrix();
			}
			// After the 90 degree turn about the layout origin, text is moved right by the layout
			// width, or by the font height when the width is 0 or less.
			result.Effect.RotateAt(90f, layoutRect.Location);
			TransformMatrix matrix = result.Effect;
			float offset = (layoutRect.Width > 0f) ? layoutRect.Width : font.Height;
			matrix.Translate(offset, 0f, MatrixOrder.Append);
		}
		// Clipping to the layout rectangle happens only when the format allows clipping and the
		// rectangle is not empty.
		if (format.NoClip() || layoutRect.IsEmpty)
		{
			return result;
		}
		ChartSeriesElement clipped = new ChartSeriesElement();
		clipped.Parent = PathGeometry2.FromRect2(layoutRect);
		clipped.Add(result);
		return clipped;
	}

	public ChartSeriesElement BuildDriverStringRecord(string text, ScaledFont font, PointF[] positions, ObjectReferenceReader brushReader, EmfPlusDriverStringOptions options, TransformMatrix matrix)
	{
		// A singular matrix cannot be inverted, and the positions below are mapped through its
		// inverse.
		if (matrix.GetDeterminant() == 0.0)
		{
			return null;
		}
		if (!DataUtilities.IsNonEmpty(text))
		{
			return null;
		}
		PsBrush fontFamily = brushReader.Resolve();
		if ((options & EmfPlusDriverStringOptions.Vertical) != 0)
		{
			matrix.Rotate(90f);
			new TransformMatrix(1f, 0f, 0f, 1f, -font.Descent, 0f).TransformPoints(positions);
		}
		// Positions are mapped into the matrix's own space, since the matrix is set on the group
		// and maps each glyph back to its given position.
		matrix.Inverse().TransformPoints(positions);
		ArrayList arrayList = new ArrayList();
		// Without realized advance each code point uses the position at its UTF-16 index, and a
		// supplementary code point skips two: for "a", a supplementary letter and "b" the indices
		// are 0, 1 and 3.
		if ((options & EmfPlusDriverStringOptions.RealizedAdvance) == 0)
		{
			int index = 0;
			foreach (int code in new TextCodeEnumerator(text))
			{
				arrayList.Add(positions[index]);
				if (CodePoints.IsSupplementary(code))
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
			// With realized advance only the first position is used and each next glyph moves
			// right by the previous glyph's advance.
			PointF location = positions[0];
			foreach (int code in new TextCodeEnumerator(text))
			{
				arrayList.Add(location);
				float advance = font.GlyphAdvance(code);
				location = new PointF(location.X + advance, location.Y);
			}
		}
		ChartSeriesElement group = new ChartSeriesElement();
		group.Data = matrix;
		int num = 0;
		// Code points are enumerated again in the same order so each pairs with the position
		// collected for it.
		foreach (int code in new TextCodeEnumerator(text))
		{
			PointF driverStringLocation = (PointF)arrayList[num++];
			TextElement5 glyph = new TextElement5(font, fontFamily, driverStringLocation, CodePoints.FromCodePoint(code), 0f);
			group.Add(glyph);
		}
		return group;
	}

	public PathGeometry2 CreatePathRecord(PointF[] points, int offset, int count, float tension, int penId)
	{
		// Open curves get a pen but no brush.
		PathGeometry2 path = GraphicsPathFactory.SmoothCurvePath(points, offset, count, tension);
		ApplyStyle(path, penId, null);
		return path;
	}

	public PathGeometry2 CreateClosedCurveRecord(PointF[] points, float tension, int penId, ObjectReferenceReader brushReader)
	{
		PathGeometry2 path = GraphicsPathFactory.CardinalSplinePath(points, tension);
		ApplyStyle(path, penId, brushReader);
		return path;
	}

	public PathGeometry2 CreatePolygonRecord(PointF[] points, int penId, ObjectReferenceReader brushReader)
	{
		PathGeometry2 path = GraphicsPathFactory.OpenBezierPath(points);
		ApplyStyle(path, penId, brushReader);
		return path;
	}

	public PathGeometry2 CreateEllipseRecord(RectangleF rect, float startAngle, float sweepAngle, int penId, ObjectReferenceReader brushReader)
	{
		PathGeometry2 path = GraphicsPathFactory.EllipseArcPath(rect, startAngle, sweepAngle);
		ApplyStyle(path, penId, brushReader);
		return path;
	}

	public PathGeometry2 CreateRoundRectRecord(RectangleF rect, float startAngle, float sweepAngle, int penId, ObjectReferenceReader brushReader)
	{
		PathGeometry2 path = GraphicsPathFactory.ClosedEllipseArcPath(rect, startAngle, sweepAngle);
		ApplyStyle(path, penId, brushReader);
		return path;
	}

	public PathGeometry2 CreateRectRecord(RectangleF rect, int penId, ObjectReferenceReader brushReader)
	{
		PathGeometry2 path = GraphicsPathFactory.RectanglePath(rect);
		ApplyStyle(path, penId, brushReader);
		return path;
	}

	public PathGeometry2 CreateCachedRecord(int pathId, int penId, ObjectReferenceReader brushReader)
	{
		PathGeometry2 cached = (PathGeometry2)Resources().GetItem(pathId);
		if (cached == null)
		{
			return null;
		}
		// Styling is applied to a duplicate of the stored path rather than to the stored path
		// itself.
		PathGeometry2 path = cached.Duplicate();
		ApplyStyle(path, penId, brushReader);
		return path;
	}

	public PathGeometry2 CreateRegionRecord(int regionId, ObjectReferenceReader brushReader)
	{
		Region region = (Region)Resources().GetItem(regionId);
		if (region == null)
		{
			return null;
		}
		PathGeometry2 path = RegionReader.ConvertRegion(region);
		// Regions get a brush only, no pen.
		path.Style(GetBrush(brushReader));
		return path;
	}

	public PathGeometry2 CreateOpenCurveRecord(PointF[] points, bool closed, int penId, ObjectReferenceReader brushReader)
	{
		PathGeometry2 path = GraphicsPathFactory.BezierPath(points, closed);
		ApplyStyle(path, penId, brushReader);
		return path;
	}

	/// <summary>
	/// All rectangles become subpaths of one path, styled once.
	/// </summary>
	public PathGeometry2 CreateRectanglesRecord(RectangleF[] rects, int penId, ObjectReferenceReader brushReader)
	{
		PathGeometry2 path = new PathGeometry2();
		RectangleF[] array = rects;
		int num = 0;
		while (num < array.Length)
		{
			RectangleF rectangle = array[num];
			path.Add(PathBuilder4.FromRectangle(rectangle));
			num++;
		}
		ApplyStyle(path, penId, brushReader);
		return path;
	}

	private void ApplyStyle(PathGeometry2 path, int penId, ObjectReferenceReader brushReader)
	{
		if (path == null)
		{
			return;
		}
		path.Matrix(GetPen(penId));
		path.Style(GetBrush(brushReader));
	}

	private PsBrush GetBrush(ObjectReferenceReader brushReader)
	{
		if (brushReader == null)
		{
			return null;
		}
		return brushReader.Resolve();
	}

	/// <summary>
	/// A pen id of 2147483647, the value of MaxCoordinate, means no pen.
	/// </summary>
	private PenSettings GetPen(int penId)
	{
		if (penId == 2147483647)
		{
			return null;
		}
		return (PenSettings)Resources().GetItem(penId);
	}
}
