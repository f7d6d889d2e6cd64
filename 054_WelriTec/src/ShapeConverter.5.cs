/*
 * Turns a text string from a format object into a vector outline and bends it to fit a shape.
 * ConvertToShape builds a glyph path with CreateTextPath. It then either warps that path between
 * two guide curves taken from the renderer's context or, by default, stretches it between straight
 * top and bottom edges of the shape size. WarpPath remaps every point, and BuildPath rebuilds
 * figures, lines and Bezier curves from the GDI+ point types. CreateContext attaches the
 * renderer's stroke and fill and wraps the result in a new RenderContext.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeConverter
{
	/// <summary>
	/// Returns null when the text yields no outline, which includes a zero or negative shape
	/// height. The guide route is taken only when the context holds exactly one child whose group
	/// holds exactly two guides. A ShapeException on that route falls through to the default
	/// rectangle warp.
	/// </summary>
	internal static RenderContext ConvertToShape(ShapeRenderer renderer)
	{
		AnchorFormat format = renderer.GetShape().euq();
		RenderContext context = renderer.GetContext();
		StrokeStyle stroke = renderer.GetStrokePen();
		ColorBrush fill = renderer.GetFillBrush();
		SizeF size = renderer.GetShape().eqt();
		float height = size.Height;
		GraphicsPath textPath = CreateTextPath(format, height, out SizeF textSize);
		if (textPath.PointCount == 0)
		{
			return null;
		}
		if (((IContentGroup)context).__n3346f2bbf6c34bd2dbe28bd1() == 1 && format.hap())
		{
			GraphicsPath2 guides = (GraphicsPath2)((IContentGroup)context).__n29db0c6782dbd5000559ef4d(0);
			if (((IContentGroup)guides).__n3346f2bbf6c34bd2dbe28bd1() == 2)
			{
				try
				{
					// Passes format.hba() as useBounds, so the text is placed either by its own
					// tight bounds or by the measured text width and the shape height.
					GraphicsPath2 warped = WarpPath(textPath, (ClipRegion)((IContentGroup)guides).__n29db0c6782dbd5000559ef4d(0), (ClipRegion)((IContentGroup)guides).__n29db0c6782dbd5000559ef4d(1), format.hba(), height, textSize);
					return CreateContext(warped, stroke, fill);
				}
				catch (ShapeException)
				{
				}
			}
		}
		GraphicsPath2 path = CreateDefaultPath(renderer, textPath, size);
		return CreateContext(path, stroke, fill);
	}

	/// <summary>
	/// Builds a straight top guide from (0,0) to (width,0) and a bottom guide from (0,height) to
	/// (width,height). It warps with useBounds set, so the glyph bounds are mapped between those
	/// two edges; for a 200 by 50 size, the text's box is spread between y = 0 and y = 50 across
	/// the width.
	/// </summary>
	private static GraphicsPath2 CreateDefaultPath(ShapeRenderer renderer, GraphicsPath textPath, SizeF size)
	{
		ClipRegion topGuide = new ClipRegion();
		PointF[] topPoints = new PointF[2];
		topPoints[0] = PointF.Empty;
		topPoints[1] = new PointF(size.Width, 0f);
		((IContentGroup)topGuide).__nd6d824abba4afde81129c71d((ShapeElement)new PointPath(topPoints));
		ClipRegion bottomGuide = new ClipRegion();
		PointF[] bottomPoints = new PointF[2];
		bottomPoints[0] = new PointF(0f, size.Height);
		bottomPoints[1] = new PointF(size.Width, size.Height);
		((IContentGroup)bottomGuide).__nd6d824abba4afde81129c71d((ShapeElement)new PointPath(bottomPoints));
		return WarpPath(textPath, topGuide, bottomGuide, true, size.Height, SizeF.Empty);
	}

	/// <summary>
	/// Stroke and fill are attached to the path before it becomes the context's single child.
	/// </summary>
	private static RenderContext CreateContext(GraphicsPath2 path, StrokeStyle stroke, ColorBrush fill)
	{
		RenderContext context = new RenderContext();
		path.__nd6d824abba4afde81129c71d(stroke);
		path.__nd6d824abba4afde81129c71d(fill);
		((IContentGroup)context).__nd6d824abba4afde81129c71d((ShapeElement)path);
		return context;
	}

	/// <summary>
	/// The shape height serves as the font size. A non-positive size returns an empty path with
	/// zero size, so the caller gives up.
	/// </summary>
	private static GraphicsPath CreateTextPath(AnchorFormat format, float fontSize, out SizeF textSize)
	{
		if (fontSize <= 0f)
		{
			textSize = new SizeF(0f, 0f);
			return new GraphicsPath();
		}
		int style = GetFontStyle(format.hau(), format.hav(), format.hay(), format.hbc());
		using (Font font = FontFactory.__n5feceb66ffc86f38d952786c(format.har(), fontSize, (FontStyle)style))
		{
			// Reads the style back from the created font, so the outline uses the style the font
			// actually has, which can differ from the requested bits.
			style = (int)font.Style;
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			// GenericTypographic drops GDI+ padding. Far line alignment with the origin at y =
			// fontSize puts the bottom of the line box on that y, keeping the glyphs roughly
			// within 0..fontSize.
			stringFormat.LineAlignment = StringAlignment.Far;
			GraphicsPath graphicsPath = new GraphicsPath();
			string text = TextEncoder.tja(format.hbd());
			graphicsPath.AddString(text, font.FontFamily, style, fontSize, new PointF(0f, fontSize), stringFormat);
			textSize = MeasureText(text, font, stringFormat);
			return graphicsPath;
		}
	}

	/// <summary>
	/// Maps the flags onto FontStyle bit values: bold 1, italic 2, underline 4; the third flag adds
	/// no bit. Bold with underline gives 1 | 4 = 5.
	/// </summary>
	private static int GetFontStyle(bool bold, bool italic, bool reserved, bool underline)
	{
		int style = 0;
		if (bold)
		{
			style |= 1;
		}
		if (italic)
		{
			style |= 2;
		}
		if (underline)
		{
			style |= 4;
		}
		return style;
	}

	/// <summary>
	/// Measures on a 1x1 bitmap only to obtain a Graphics and its DPI. Each measured dimension is
	/// divided by that axis's DPI before SizeCalculator.fri converts it.
	/// </summary>
	private static SizeF MeasureText(string text, Font font, StringFormat format)
	{
		Bitmap bitmap = new Bitmap(1, 1);
		Graphics graphics = GraphicsFactory.__n5feceb66ffc86f38d952786c(bitmap);
		PointF origin = PointF.Empty;
		SizeF sizeF = graphics.MeasureString(text, font, origin, format);
		float width = (float)SizeCalculator.fri(sizeF.Width / graphics.DpiX);
		float height = (float)SizeCalculator.fri(sizeF.Height / graphics.DpiY);
		graphics.Dispose();
		bitmap.Dispose();
		return new SizeF(width, height);
	}

	/// <summary>
	/// Maps each point to relative coordinates u and v inside a reference box, then re-places it
	/// between the two guides at the same u. With useBounds the box is the path's tight bounds;
	/// otherwise it starts at the origin with the measured text width and the given height. Point
	/// types are kept, so the rebuilt path has the same figure structure.
	/// </summary>
	private static GraphicsPath2 WarpPath(GraphicsPath textPath, ClipRegion topGuide, ClipRegion bottomGuide, bool useBounds, float height, SizeF textSize)
	{
		float left;
		float top;
		float width;
		float extent;
		if (useBounds)
		{
			RectangleF bounds = textPath.GetBounds();
			left = bounds.Left;
			top = bounds.Top;
			width = bounds.Width;
			extent = bounds.Height;
		}
		else
		{
			left = 0f;
			top = 0f;
			width = textSize.Width;
			extent = height;
		}
		PointF[] points = textPath.PathPoints;
		PointInterpolator interpolator = new PointInterpolator();
		for (int i = 0; i < points.Length; i++)
		{
			PointF point = points[i];
			// With left 10 and width 100, a point at x = 60 gives u = 0.5. Only values above 1 are
			// clamped; values below 0 pass through unchanged.
			float u = (point.X - left) / width;
			float v = (point.Y - top) / extent;
			if (u > 1f)
			{
				u = 1f;
			}
			if (v > 1f)
			{
				v = 1f;
			}
			// Both guides are sampled at the same u. The value returned for that pair, scaled by
			// v, then positions the new point relative to the two samples.
			PointF topPoint = interpolator.rvl(topGuide, u);
			PointF bottomPoint = interpolator.rvl(bottomGuide, u);
			float distance = PointInterpolator.rvl(topPoint, bottomPoint);
			points[i] = PointInterpolator.rvl(topPoint, bottomPoint, distance * v);
		}
		return BuildPath(points, textPath.PathTypes);
	}

	/// <summary>
	/// Rebuilds figures from GDI+ point types: 0 starts a figure, low bits 3 mark a Bezier point, 1
	/// marks a line point, and bit 128 closes the current figure. Figures reach the result only
	/// when one of their points carries the close bit.
	/// </summary>
	private static GraphicsPath2 BuildPath(PointF[] points, byte[] types)
	{
		GraphicsPath2 result = new GraphicsPath2();
		ClipRegion figure = null;
		PointF[] bezier = new PointF[4]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		};
		PointF current = PointF.Empty;
		int bezierIndex = 0;
		PointPath line = null;
		for (int i = 0; i < points.Length; i++)
		{
			float x = points[i].X;
			float y = points[i].Y;
			if (types[i] == 0)
			{
				figure = new ClipRegion();
				figure.__nd6d824abba4afde81129c71d(true);
				line = null;
				current = new PointF(x, y);
				continue;
			}
			// Bezier is tested first because its value 3 also contains the line bit 1.
			if ((types[i] & 3) == 3)
			{
				line = null;
				// A fresh array per curve keeps frames already emitted from sharing storage with
				// the next curve. Slot 0 holds the point the curve starts from.
				if (bezierIndex == 0)
				{
					bezier = new PointF[4]
					{
						PointF.Empty,
						PointF.Empty,
						PointF.Empty,
						PointF.Empty
					};
					bezier[0] = current;
				}
				bezierIndex++;
				bezier[bezierIndex] = new PointF(x, y);
				// After three control points the four-point curve is emitted, and its end point
				// becomes the start of whatever follows.
				if (bezierIndex == 3)
				{
					bezierIndex = 0;
					((IContentGroup)figure).__nd6d824abba4afde81129c71d((ShapeElement)new AnimationFrame(bezier));
					current = bezier[3];
				}
			}
			else if ((types[i] & 1) == 1)
			{
				// Consecutive line points go into one PointPath that starts at the current point.
				// A Bezier point or a new figure resets it, so the next line begins a new
				// polyline.
				if (line == null)
				{
					line = new PointPath();
					((IContentGroup)figure).__nd6d824abba4afde81129c71d((ShapeElement)line);
					line.__n29db0c6782dbd5000559ef4d().Add(current);
				}
				current = new PointF(x, y);
				line.__n29db0c6782dbd5000559ef4d().Add(current);
			}
			// Closing resets all per-figure state; a following type-0 point replaces the fresh
			// figure created here.
			if ((types[i] & 128) == 128)
			{
				((IContentGroup)result).__nd6d824abba4afde81129c71d((ShapeElement)figure);
				figure = new ClipRegion();
				figure.__nd6d824abba4afde81129c71d(true);
				line = null;
				bezierIndex = 0;
			}
		}
		return result;
	}
}
