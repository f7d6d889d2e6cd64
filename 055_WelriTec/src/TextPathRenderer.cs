/*
 * Turns a shape's text-path settings into a drawing element. The text is laid out as a GDI+
 * GraphicsPath, each point is mapped between a top and a bottom guide, and the points are rebuilt
 * into figures of line and Bezier segments that carry the builder's stroke and fill. Custom guides
 * are used when IsStroked is set and the effect list holds exactly one node with exactly two
 * children. Otherwise, or when warping throws PathException, two straight guides along the shape's
 * top and bottom edges stretch the text to the box. An empty path, as from a height of zero or
 * less, yields null.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextPathRenderer
{
	internal static DrawingElement Render(ShapeStyleBuilder builder)
	{
		ShapeProperties textPath = builder.Shape.TextPath;
		DrawingElement effects = builder.EffectList;
		DashPattern2 stroke = builder.Stroke;
		sprᾩ fill = builder.Fill;
		SizeF sizeInPoints = builder.Shape.SizeInPoints;
		float height = sizeInPoints.Height;
		SizeF textSize;
		// The shape height in points doubles as the font size.
		GraphicsPath graphicsPath = CreateTextPath(textPath, height, out textSize);
		if (graphicsPath.PointCount == 0)
		{
			return null;
		}
		if (((sprᮢ)effects).ᜋ() == 1 && textPath.IsStroked)
		{
			ShapeNode guides = (ShapeNode)(object)((sprᮢ)effects).ᜀ(0);
			if (((sprᮢ)guides).ᜋ() == 2)
			{
				try
				{
					// IsReadOnly is passed as fitPath. True maps the path's own bounds onto the
					// guides; false uses the measured text width and the font size.
					ShapeNode warped = WarpPath(graphicsPath, (IGeometryTarget)(object)((sprᮢ)guides).ᜀ(0), (IGeometryTarget)(object)((sprᮢ)guides).ᜀ(1), textPath.IsReadOnly, height, textSize);
					return CreateElement(warped, stroke, fill);
				}
				catch (PathException)
				{
				}
			}
		}
		// This point is also reached after warping against custom guides throws PathException.
		ShapeNode fitted = FitToBounds(builder, graphicsPath, sizeInPoints);
		return CreateElement(fitted, stroke, fill);
	}

	private static ShapeNode FitToBounds(ShapeStyleBuilder builder, GraphicsPath path, SizeF size)
	{
		IGeometryTarget topGuide = new IGeometryTarget();
		(topGuide as sprᮢ).ᜁ(new PathSegment(new PointF[2]
		{
			PointF.Empty,
			new PointF(size.Width, 0f)
		}));
		IGeometryTarget bottomGuide = new IGeometryTarget();
		(bottomGuide as sprᮢ).ᜁ(new PathSegment(new PointF[2]
		{
			new PointF(0f, size.Height),
			new PointF(size.Width, size.Height)
		}));
		// With fitPath true the path's own bounds are used, so the empty textSize is never read.
		return WarpPath(path, topGuide, bottomGuide, true, size.Height, SizeF.Empty);
	}

	private static DrawingElement CreateElement(ShapeNode node, DashPattern2 stroke, sprᾩ fill)
	{
		DrawingElement element = new DrawingElement();
		// Stroke and fill are set on the node before the node is added to the element.
		node.ᜀ(stroke);
		node.ᜀ(fill);
		(element as sprᮢ).ᜁ(node);
		return element;
	}

	private static GraphicsPath CreateTextPath(ShapeProperties textPath, float fontSize, out SizeF textSize)
	{
		// Skips font creation for a zero or negative size; the empty path makes Render return
		// null.
		if (fontSize <= 0f)
		{
			textSize = new SizeF(0f, 0f);
			return new GraphicsPath();
		}
		// The arguments line up so that IsFlipped sets the italic bit and IsRotated sets the
		// underline bit.
		using (Font font = sprỈ.ᜀ(textPath.Caption, fontSize, (FontStyle)GetFontStyle(textPath.IsBold, textPath.IsFlipped, textPath.IsLinked, textPath.IsRotated)))
		{
			StringFormat stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
			// Far line alignment at origin (0, fontSize) puts the text's bottom near y = fontSize,
			// so glyphs span roughly 0 to fontSize.
			stringFormat.LineAlignment = StringAlignment.Far;
			GraphicsPath graphicsPath = new GraphicsPath();
			string text = FieldFormatter.ᜃ(textPath.Text);
			graphicsPath.AddString(text, font.FontFamily, (int)font.Style, fontSize, new PointF(0f, fontSize), stringFormat);
			textSize = MeasureText(text, font, stringFormat);
			return graphicsPath;
		}
	}

	/// <summary>
	/// The bits match System.Drawing.FontStyle: Bold 1, Italic 2, Underline 4. For example, bold
	/// with underline gives 5.
	/// </summary>
	private static int GetFontStyle(bool bold, bool italic, bool linked, bool underline)
	{
		int num = 0;
		if (bold)
		{
			num |= 1;
		}
		if (italic)
		{
			num |= 2;
		}
		if (underline)
		{
			num |= 4;
		}
		return num;
	}

	private static SizeF MeasureText(string text, Font font, StringFormat format)
	{
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = sprẝ.ᜀ(bitmap))
			{
				SizeF sizeF = graphics.MeasureString(text, font, PointF.Empty, format);
				// MeasureString returns pixels at the bitmap's DPI; dividing by DpiX gives inches
				// before the helper scales them.
				float width = (float)ScaleHelper.__ne22aa5195d3e052c35b9387e(sizeF.Width / graphics.DpiX);
				float height = (float)ScaleHelper.__ne22aa5195d3e052c35b9387e(sizeF.Height / graphics.DpiY);
				graphics.Dispose();
				bitmap.Dispose();
				return new SizeF(width, height);
			}
		}
	}

	private static ShapeNode WarpPath(GraphicsPath path, IGeometryTarget topGuide, IGeometryTarget bottomGuide, bool fitPath, float fontSize, SizeF textSize)
	{
		float left;
		float top;
		float width;
		float height;
		if (fitPath)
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
		PointF[] pathPoints = path.PathPoints;
		PathOffsetCalculator calculator = new PathOffsetCalculator();
		for (int i = 0; i < pathPoints.Length; i++)
		{
			PointF pointF = pathPoints[i];
			float offsetX = pointF.X - left;
			float offsetY = pointF.Y - top;
			// Each point becomes a fraction of the reference box. For example, x = 30 with left 10
			// and width 40 gives ratioX 0.5. Ratios are capped at 1 but not raised to 0.
			float ratioX = offsetX / width;
			float ratioY = offsetY / height;
			if (ratioX > 1f)
			{
				ratioX = 1f;
			}
			if (ratioY > 1f)
			{
				ratioY = 1f;
			}
			// ratioX selects the matching spot on each guide, so both guides are walked in
			// proportion rather than by absolute length.
			PointF topPoint = calculator.PointAtDistance(topGuide, ratioX);
			PointF bottomPoint = calculator.PointAtDistance(bottomGuide, ratioX);
			float distance = PathOffsetCalculator.Distance(topPoint, bottomPoint);
			// The offset passed is ratioY times the gap between the two guide points.
			PointF point = PathOffsetCalculator.OffsetPoint(topPoint, bottomPoint, distance * ratioY);
			pathPoints[i] = point;
		}
		// The original point types are kept, so each figure's structure and curve boundaries
		// survive the warp.
		return BuildNode(pathPoints, path.PathTypes);
	}

	/// <summary>
	/// Reads GDI+ PathPointType codes: 0 starts a figure, 1 is a line point, 3 is a Bezier point,
	/// and 0x80 closes the subpath.
	/// </summary>
	private static ShapeNode BuildNode(PointF[] points, byte[] types)
	{
		ShapeNode node = new ShapeNode();
		IGeometryTarget figure = null;
		PointF[] bezier = new PointF[4]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		};
		PointF current = PointF.Empty;
		int bezierCount = 0;
		PathSegment segment = null;
		for (int i = 0; i < points.Length; i++)
		{
			float x = points[i].X;
			float y = points[i].Y;
			if (types[i] == 0)
			{
				figure = new IGeometryTarget();
				figure.ᜀ(true);
				segment = null;
				current = new PointF(x, y);
				continue;
			}
			// A cubic Bezier needs the current point plus three more. bezierCount counts the
			// collected ones, and the curve is added once it reaches 3.
			if ((types[i] & 3) == 3)
			{
				segment = null;
				if (bezierCount == 0)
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
				bezierCount++;
				bezier[bezierCount] = new PointF(x, y);
				if (bezierCount == 3)
				{
					bezierCount = 0;
					(figure as sprᮢ).ᜁ(new spr᳛(bezier));
					current = bezier[3];
				}
			}
			else if ((types[i] & 1) == 1)
			{
				// Consecutive line points share one segment. A new segment starts with the current
				// point so it joins the previous piece.
				if (segment == null)
				{
					segment = new PathSegment();
					(figure as sprᮢ).ᜁ(segment);
					segment.ᜀ().Add(current);
				}
				current = new PointF(x, y);
				segment.ᜀ().Add(current);
			}
			// A figure is added to the node only when a point carries the close flag; a fresh
			// figure then starts for any later points.
			if ((types[i] & 0x80) == 0x80)
			{
				(node as sprᮢ).ᜁ(figure);
				figure = new IGeometryTarget();
				figure.ᜀ(true);
				segment = null;
				bezierCount = 0;
			}
		}
		return node;
	}
}
