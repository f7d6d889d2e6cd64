/*
 * Turns a WordArt's text into vector geometry. The text is laid out as a GDI+ GraphicsPath at the
 * shape's height, each path point is mapped between a top and a bottom guide, and the warped
 * points are rebuilt into groups of Line2 and ArcData elements. When FitShape is set and the
 * shape's structure passes the checks below, two ElementGroups taken from it serve as guides.
 * Otherwise, or when warping throws ShapeException, straight edges of the shape's size are used.
 * An empty path yields null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Fields;
internal class WordArtConverter
{
	internal static CompositeShape ConvertWordArt(IShapeContext context)
	{
		WordArt wordArt = context.qic().WordArt;
		CompositeShape shape = context.qhr();
		Highlight highlight = context.qhw();
		Brush2 brush = context.qhx();
		SizeF size = context.qic().SizeInPoints;
		float height = size.Height;
		SizeF textSize;
		GraphicsPath path = CreateTextPath(wordArt, height, out textSize);
		// A height of zero or less gives an empty path, so the caller gets null.
		if (path.PointCount == 0)
		{
			return null;
		}
		if (((BrushSettings)shape).__n85daaf6f7055cd5736287fae() == 1 && wordArt.FitShape)
		{
			GeometryHelper3 guides = (GeometryHelper3)((BrushSettings)shape).__n5ef6fdf32513aa7cd11f72be(0);
			if (((BrushSettings)guides).__n85daaf6f7055cd5736287fae() == 2)
			{
				try
				{
					// Trim picks the mapping box: true uses the path's tight bounds, false uses
					// the measured text width and the font height from the origin.
					GeometryHelper3 warped = WarpPath(path, (ElementGroup)((BrushSettings)guides).__n5ef6fdf32513aa7cd11f72be(0), (ElementGroup)((BrushSettings)guides).__n5ef6fdf32513aa7cd11f72be(1), wordArt.Trim, height, textSize);
					return CreateShape(warped, highlight, brush);
				}
				catch (ShapeException)
				{
				}
			}
		}
		// Fallback, also reached after a ShapeException: straight guides along the top and bottom
		// of the shape's box.
		GeometryHelper3 geometry = CreateBoxGeometry(context, path, size);
		return CreateShape(geometry, highlight, brush);
	}
	private static GeometryHelper3 CreateBoxGeometry(IShapeContext context, GraphicsPath path, SizeF size)
	{
		ElementGroup top = new ElementGroup();
		((BrushSettings)top).__n454f63ac30c8322997ef025e((IShapeElement)new Line2(new PointF[]
		{
			PointF.Empty,
			new PointF(size.Width, 0f)
		}));
		ElementGroup bottom = new ElementGroup();
		((BrushSettings)bottom).__n454f63ac30c8322997ef025e((IShapeElement)new Line2(new PointF[]
		{
			new PointF(0f, size.Height),
			new PointF(size.Width, size.Height)
		}));
		// Passing true maps the path's own bounds into the box, so textSize is unused and Empty is
		// passed.
		return WarpPath(path, top, bottom, true, size.Height, SizeF.Empty);
	}
	private static CompositeShape CreateShape(GeometryHelper3 geometry, Highlight highlight, Brush2 brush)
	{
		CompositeShape shape = new CompositeShape();
		// The geometry gets the highlight and then the brush through __n454f63ac30c8322997ef025e
		// before it is added to a new CompositeShape.
		geometry.__n454f63ac30c8322997ef025e(highlight);
		geometry.__n454f63ac30c8322997ef025e(brush);
		((BrushSettings)shape).__n454f63ac30c8322997ef025e((IShapeElement)geometry);
		return shape;
	}
	private static GraphicsPath CreateTextPath(WordArt wordArt, float fontSize, out SizeF textSize)
	{
		if (fontSize <= 0f)
		{
			textSize = new SizeF(0f, 0f);
			return new GraphicsPath();
		}
		int style = GetFontStyle(wordArt.Bold, wordArt.Italic, wordArt.StrikeThrough, wordArt.Underline);
		Font font = FontFactory2.__n5feceb66ffc86f38d952786c(wordArt.FontFamily, fontSize, (FontStyle)style);
		try
		{
			int fontStyle = (int)font.Style;
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			// Far line alignment anchors the bottom of the line box at the origin's y, which is
			// fontSize.
			stringFormat.LineAlignment = StringAlignment.Far;
			GraphicsPath graphicsPath = new GraphicsPath();
			string text = DocumentTextUtil.UnifyToSecondaryChar(wordArt.Text);
			graphicsPath.AddString(text, font.FontFamily, fontStyle, fontSize, new PointF(0f, fontSize), stringFormat);
			// textSize is only read by WarpPath when Trim is false.
			textSize = MeasureText(text, font, stringFormat);
			return graphicsPath;
		}
		finally
		{
			// The font is disposed even when AddString or measuring throws.
			if (font != null)
			{
				((IDisposable)font).Dispose();
			}
		}
	}
	/// <summary>
	/// Bits follow FontStyle: 1 bold, 2 italic, 4 underline; for example, bold with underline gives
	/// 5.
	/// </summary>
	private static int GetFontStyle(bool bold, bool italic, bool strikeThrough, bool underline)
	{
		int result = 0;
		if (bold)
		{
			result |= 1;
		}
		if (italic)
		{
			result |= 2;
		}
		if (underline)
		{
			result |= 4;
		}
		return result;
	}
	private static SizeF MeasureText(string text, Font font, StringFormat format)
	{
		Bitmap bitmap = new Bitmap(1, 1);
		Graphics graphics = GraphicsFactory.__n5feceb66ffc86f38d952786c((Image)bitmap);
		SizeF result = graphics.MeasureString(text, font, PointF.Empty, format);
		// The measured size is divided by the DPI on each axis before __n535fa30d7e25dd8a49f15367
		// is applied.
		float width = (float)EasingMath.__n535fa30d7e25dd8a49f15367((double)(result.Width / graphics.DpiX));
		float height = (float)EasingMath.__n535fa30d7e25dd8a49f15367((double)(result.Height / graphics.DpiY));
		graphics.Dispose();
		bitmap.Dispose();
		return new SizeF(width, height);
	}
	private static GeometryHelper3 WarpPath(GraphicsPath path, ElementGroup topGuide, ElementGroup bottomGuide, bool useBounds, float fontSize, SizeF textSize)
	{
		float left;
		float top;
		float width;
		float height;
		if (useBounds)
		{
			RectangleF bounds = path.GetBounds();
			left = bounds.Left;
			top = bounds.Top;
			width = bounds.Width;
			height = bounds.Height;
		}
		else
		{
			left = 0f;
			top = 0f;
			width = textSize.Width;
			height = fontSize;
		}
		PointF[] points = path.PathPoints;
		PathPointLocator locator = new PathPointLocator();
		for (int i = 0; i < points.Length; i++)
		{
			PointF point = points[i];
			// Each point is normalised into the box: point (60, 15) with left 10, top 5, width 100
			// and height 20 gives (0.5, 0.5). Values above 1 are capped; negative ones are kept.
			float relativeX = (point.X - left) / width;
			float relativeY = (point.Y - top) / height;
			if (relativeX > 1f)
			{
				relativeX = 1f;
			}
			if (relativeY > 1f)
			{
				relativeY = 1f;
			}
			// The same relativeX is looked up on both guides, and the offset from start is
			// relativeY times the gap between the two located points.
			PointF start = locator.LocatePoint(topGuide, relativeX);
			PointF end = locator.LocatePoint(bottomGuide, relativeX);
			float distance = PathPointLocator.Distance(start, end);
			points[i] = PathPointLocator.GetOffsetPoint(start, end, distance * relativeY);
		}
		// The path types are reused unchanged, so the warped points keep their start, line, Bezier
		// and close markers.
		return BuildGeometry(points, path.PathTypes);
	}
	private static GeometryHelper3 BuildGeometry(PointF[] points, byte[] types)
	{
		GeometryHelper3 geometry = new GeometryHelper3();
		ElementGroup group = null;
		PointF[] bezier = new PointF[]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		};
		PointF current = PointF.Empty;
		int bezierCount = 0;
		Line2 line = null;
		for (int i = 0; i < points.Length; i++)
		{
			float x = points[i].X;
			float y = points[i].Y;
			// GDI+ types: 0 starts a figure, 1 is a line point, 3 is a Bezier point, and bit 128
			// closes the subpath.
			if (types[i] == 0)
			{
				group = new ElementGroup();
				group.__n454f63ac30c8322997ef025e(true);
				line = null;
				current = new PointF(x, y);
			}
			else
			{
				// Bezier points come in threes after the current point; the third completes a
				// four-point ArcData, and its end becomes the current point.
				if ((types[i] & 3) == 3)
				{
					// Clearing line makes any later straight point start a new Line2 from the
					// current point.
					line = null;
					if (bezierCount == 0)
					{
						// A new array per curve keeps the one handed to ArcData from being
						// overwritten.
						bezier = new PointF[]
						{
							PointF.Empty,
							PointF.Empty,
							PointF.Empty,
							PointF.Empty
						};
						bezier[0] = current;
					}
					bezierCount++;
					bezier[bezierCount] = new PointF(x, y);
					if (bezierCount == 3)
					{
						bezierCount = 0;
						((BrushSettings)group).__n454f63ac30c8322997ef025e((IShapeElement)new ArcData(bezier));
						current = bezier[3];
					}
				}
				else
				{
					if ((types[i] & 1) == 1)
					{
						// Consecutive line points extend one Line2, which is seeded with the
						// current point when it is created.
						if (line == null)
						{
							line = new Line2();
							((BrushSettings)group).__n454f63ac30c8322997ef025e((IShapeElement)line);
							line.__n5ef6fdf32513aa7cd11f72be().Add(current);
						}
						current = new PointF(x, y);
						line.__n5ef6fdf32513aa7cd11f72be().Add(current);
					}
				}
				// A group reaches the geometry only at a point whose close bit is set.
				if ((types[i] & 128) == 128)
				{
					((BrushSettings)geometry).__n454f63ac30c8322997ef025e((IShapeElement)group);
					group = new ElementGroup();
					group.__n454f63ac30c8322997ef025e(true);
					line = null;
					bezierCount = 0;
				}
			}
		}
		return geometry;
	}
}
