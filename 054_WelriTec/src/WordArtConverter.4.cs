/*
 * Turns a WordArt shape's text into vector outlines. CreateTextPath draws the text into a GDI+
 * GraphicsPath at a font size equal to the shape height. FitPathBetweenCurves then moves every
 * path point into the band between a top and a bottom curve. These curves come from the builder's
 * group when FitShape is set, and otherwise from the shape's straight top and bottom edges.
 * ConvertPath rebuilds the moved points into closed CurvePath figures, and WrapInGroup places them
 * in a new GroupNode with the builder's tension and fill brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Fields;
internal class WordArtConverter
{
	internal static GroupNode ConvertWordArt(PathBuilder builder)
	{
		FitContext context = default(FitContext);
		WordArt wordArt = builder.GetShape().WordArt;
		GroupNode group = builder.GetGroup();
		CurveTension tension = builder.GetTension();
		FillBrush brush = builder.GetFillBrush();
		SizeF sizeF = builder.GetShape().SizeInPoints;
		float height = sizeF.Height;
		SizeF textSize;
		GraphicsPath textPath = CreateTextPath(wordArt, height, out textSize);
		// A height of 0 or less gives an empty path, and so does text with no glyph outlines; in
		// either case the method returns null.
		if (textPath.PointCount == 0)
		{
			return null;
		}
		// Fitting to the shape needs exactly one item in the group holding exactly two curves. A
		// ConversionException from the fit falls through to the straight fit below.
		if (group.GetCount() == 1 && wordArt.FitShape)
		{
			context = (FitContext)group.GetItem(0);
			if (context.GetCount() == 2)
			{
				try
				{
					// Trim is passed as useBounds. When true, the text's own bounds are fitted
					// between the curves; when false, a box from the origin with the measured text
					// width and the shape height is used.
					FitContext fitted = FitPathBetweenCurves(textPath, (CurvePath)context.GetItem(0), (CurvePath)context.GetItem(1), wordArt.Trim, height, textSize);
					return WrapInGroup(fitted, tension, brush);
				}
				catch (ConversionException)
				{
				}
			}
		}
		FitContext straight = CreateStraightFit(builder, textPath, sizeF);
		return WrapInGroup(straight, tension, brush);
	}

	private static FitContext CreateStraightFit(PathBuilder builder, GraphicsPath path, SizeF size)
	{
		// The top edge runs from (0,0) to (width,0) and the bottom edge from (0,height) to
		// (width,height). With useBounds true, the text's bounding box is fitted to the shape
		// rectangle itself, so no measured size is needed.
		CurvePath topCurve = new CurvePath();
		PointF[] topPoints = new PointF[2];
		topPoints[0] = PointF.Empty;
		topPoints[1] = new PointF(size.Width, 0f);
		topCurve.Add(new PointPath(topPoints));
		CurvePath bottomCurve = new CurvePath();
		PointF[] bottomPoints = new PointF[2];
		bottomPoints[0] = new PointF(0f, size.Height);
		bottomPoints[1] = new PointF(size.Width, size.Height);
		bottomCurve.Add(new PointPath(bottomPoints));
		return FitPathBetweenCurves(path, topCurve, bottomCurve, true, size.Height, SizeF.Empty);
	}

	private static GroupNode WrapInGroup(FitContext context, CurveTension tension, FillBrush brush)
	{
		GroupNode group = new GroupNode();
		// Tension and brush are set on the fitted context itself before it becomes the group's
		// only child.
		context.SetTension(tension);
		context.SetFillBrush(brush);
		group.Add(context);
		return group;
	}

	private static GraphicsPath CreateTextPath(WordArt wordArt, float fontSize, out SizeF textSize)
	{
		// For fontSize 0 or less no font is created; the empty path and zero size make
		// ConvertWordArt return null.
		if (fontSize > 0f)
		{
			int fontStyle = GetFontStyle(wordArt.Bold, wordArt.Italic, wordArt.StrikeThrough, wordArt.Underline);
			Font font = FontFactory2.CreateFont(wordArt.FontFamily, fontSize, (FontStyle)fontStyle);
			try
			{
				// The style is read back from the font FontFactory2 returned, so the path uses
				// that font's style rather than the requested bits.
				int style = (int)font.Style;
				StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
				// Far line alignment with the origin at y = fontSize places the text line above
				// that y, inside the height the untrimmed fit assumes.
				stringFormat.LineAlignment = StringAlignment.Far;
				GraphicsPath graphicsPath = new GraphicsPath();
				// The same normalized text feeds both the outline and the measurement, so the path
				// and the measured width agree.
				string text = TextFormatHelper.NormalizeAllSpecialChars(wordArt.Text);
				graphicsPath.AddString(text, font.FontFamily, style, fontSize, new PointF(0f, fontSize), stringFormat);
				textSize = MeasureText(text, font, stringFormat);
				return graphicsPath;
			}
			finally
			{
				if (font != null)
				{
					((IDisposable)font).Dispose();
				}
			}
		}
		textSize = new SizeF(0f, 0f);
		return new GraphicsPath();
	}

	/// <summary>
	/// Bold 1, italic 2 and underline 4 match System.Drawing.FontStyle, so the result can be cast
	/// directly; bold with underline gives 5.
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
		// The 1×1 bitmap only supplies a Graphics to measure with. The pixel size is divided by
		// the DPI to get inches, then passed to InchToPoint; for example, 192 pixels at 96 DPI is
		// 2 inches.
		Bitmap bitmap = new Bitmap(1, 1);
		Graphics graphics = GraphicsFactory.FromImage(bitmap);
		PointF empty = PointF.Empty;
		SizeF sizeF = graphics.MeasureString(text, font, empty, format);
		float width = (float)MathUtil2.InchToPoint(sizeF.Width / graphics.DpiX);
		float height = (float)MathUtil2.InchToPoint(sizeF.Height / graphics.DpiY);
		graphics.Dispose();
		bitmap.Dispose();
		return new SizeF(width, height);
	}

	private static FitContext FitPathBetweenCurves(GraphicsPath path, CurvePath topCurve, CurvePath bottomCurve, bool useBounds, float height, SizeF textSize)
	{
		float left;
		float top;
		float width;
		float fitHeight;
		if (useBounds)
		{
			RectangleF bounds = path.GetBounds();
			left = bounds.Left;
			top = bounds.Top;
			width = bounds.Width;
			fitHeight = bounds.Height;
		}
		else
		{
			left = 0f;
			top = 0f;
			width = textSize.Width;
			fitHeight = height;
		}
		// PathPoints returns a new array, so the moves below leave the GraphicsPath unchanged.
		// PathTypes stays index-aligned with these points.
		PointF[] pathPoints = path.PathPoints;
		PointInterpolator interpolator = new PointInterpolator();
		for (int i = 0; i < pathPoints.Length; i++)
		{
			PointF pointF = pathPoints[i];
			float offsetX = pointF.X - left;
			float offsetY = pointF.Y - top;
			float ratioX = offsetX / width;
			float ratioY = offsetY / fitHeight;
			// With the bounds box every ratio is already between 0 and 1. With the measured box, a
			// point past the measured width is clamped: x 120 for width 100 gives 1.2, which
			// becomes 1.
			if (ratioX > 1f)
			{
				ratioX = 1f;
			}
			if (ratioY > 1f)
			{
				ratioY = 1f;
			}
			PointF topPoint = interpolator.GetPointAt(topCurve, ratioX);
			PointF bottomPoint = interpolator.GetPointAt(bottomCurve, ratioX);
			float distance = PointInterpolator.Distance(topPoint, bottomPoint);
			// ratioX picks the matching point on each curve, and ratioY scales the distance
			// between them. For example, curves 40 apart and ratioY 0.25 give an offset of 10 from
			// the top point.
			PointF point = PointInterpolator.PointAlong(topPoint, bottomPoint, distance * ratioY);
			pathPoints[i] = point;
		}
		return ConvertPath(pathPoints, path.PathTypes);
	}

	/// <summary>
	/// Reads GDI+ point types: 0 starts a figure, 3 is a Bezier point and 1 a line point. Flag 0x80
	/// closes the figure, and only then is the figure added to the context.
	/// </summary>
	private static FitContext ConvertPath(PointF[] points, byte[] types)
	{
		FitContext context = new FitContext();
		CurvePath curve = null;
		PointF[] array = new PointF[4];
		array[0] = PointF.Empty;
		array[1] = PointF.Empty;
		array[2] = PointF.Empty;
		array[3] = PointF.Empty;
		PointF[] bezier = array;
		PointF current = PointF.Empty;
		int bezierCount = 0;
		PointPath line = null;
		for (int i = 0; i < points.Length; i++)
		{
			float x = points[i].X;
			float y = points[i].Y;
			if (types[i] == 0)
			{
				curve = new CurvePath();
				curve.SetClosed(true);
				line = null;
				current = new PointF(x, y);
				continue;
			}
			// The Bezier test must come first, because type 3 also has bit 1 set and would
			// otherwise be read as a line point.
			if ((types[i] & 3) == 3)
			{
				line = null;
				if (bezierCount == 0)
				{
					// A fresh array for each segment means an array already given to a
					// CurveGeometry is never overwritten. Slot 0 holds the point the segment
					// starts from.
					bezier = new PointF[4]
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
					curve.Add(new CurveGeometry(bezier));
					// The segment's end point becomes the start of the next Bezier or line.
					current = bezier[3];
				}
			}
			else if ((types[i] & 1) == 1)
			{
				// Consecutive line points extend one PointPath that begins at the current point. A
				// Bezier or a new figure sets line to null, so the next run of line points starts
				// a new PointPath.
				if (line == null)
				{
					line = new PointPath();
					curve.Add(line);
					line.GetPoints().Add(current);
				}
				current = new PointF(x, y);
				line.GetPoints().Add(current);
			}
			if ((types[i] & 0x80) == 128)
			{
				context.Add(curve);
				// A new curve is opened after each close. If the next point starts a figure, this
				// curve is replaced by the one created there.
				curve = new CurvePath();
				curve.SetClosed(true);
				line = null;
				bezierCount = 0;
			}
		}
		return context;
	}
}
