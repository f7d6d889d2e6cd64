/*
 * Turns a shape's text into outline geometry. The text is laid out as a GDI+ path, and each point
 * is mapped between a top guide and a bottom guide. The path is then rebuilt as line and Bezier
 * figures carrying the shape's fill and offset. The guides come from the shape geometry when the
 * text fits the path, and otherwise from the top and bottom edges of the shape's size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextShapeBuilder
{
	internal static IElementVisitor CreateTextShape(IShapeContext context)
	{
		FontInfo2 textPath = context.GetShape().TextPath;
		IElementVisitor geometry = context.GetGeometry();
		FillOptions fill = context.GetFill();
		TextOffset offset = context.GetOffset();
		SizeF sizeInPoints = context.GetShape().SizeInPoints;
		float fontSize = sizeInPoints.Height;
		SizeF textSize;
		GraphicsPath graphicsPath = CreateTextPath(textPath, fontSize, out textSize);
		// An empty path, for example from a zero font size, yields null instead of geometry.
		if (graphicsPath.PointCount == 0)
		{
			return null;
		}
		// Custom guides need exactly one child whose two children are the top and bottom guide
		// paths; an EngineException from warping falls through to the default guides.
		if (((IGeometryNode)geometry).ChildCount() == 1 && textPath.FitPath())
		{
			Border2 guide = (Border2)((IGeometryNode)geometry).GetChild(0);
			if (((IGeometryNode)guide).ChildCount() == 2)
			{
				try
				{
					Border2 warped = WarpPath(graphicsPath, (PathData2)((IGeometryNode)guide).GetChild(0), (PathData2)((IGeometryNode)guide).GetChild(1), textPath.FitShape(), fontSize, textSize);
					return CreateResult(warped, fill, offset);
				}
				catch (EngineException)
				{
				}
			}
		}
		Border2 border = CreateDefaultBorder(context, graphicsPath, sizeInPoints);
		return CreateResult(border, fill, offset);
	}

	/// <summary>
	/// The default guides are horizontal lines at y=0 and y=height spanning the width, and
	/// useBounds is true, so the text's own bounds are stretched onto the whole shape rectangle.
	/// </summary>
	private static Border2 CreateDefaultBorder(IShapeContext context, GraphicsPath path, SizeF size)
	{
		PathData2 topGuide = new PathData2();
		((IGeometryNode)topGuide).AddChild(new LineSegment(new PointF[2]
		{
			PointF.Empty,
			new PointF(size.Width, 0f)
		}));
		PathData2 bottomGuide = new PathData2();
		((IGeometryNode)bottomGuide).AddChild(new LineSegment(new PointF[2]
		{
			new PointF(0f, size.Height),
			new PointF(size.Width, size.Height)
		}));
		return WarpPath(path, topGuide, bottomGuide, true, size.Height, SizeF.Empty);
	}

	private static IElementVisitor CreateResult(Border2 border, FillOptions fill, TextOffset offset)
	{
		IElementVisitor result = new IElementVisitor();
		border.Add(fill);
		border.Add(offset);
		((IGeometryNode)result).AddChild(border);
		return result;
	}

	private static GraphicsPath CreateTextPath(FontInfo2 textPath, float fontSize, out SizeF textSize)
	{
		GraphicsPath graphicsPath;
		Font font;
		if (fontSize <= 0f)
		{
			textSize = new SizeF(0f, 0f);
			return new GraphicsPath();
		}
		int style = GetFontStyle(textPath.IsBold(), textPath.IsItalic(), textPath.IsSmallCaps(), textPath.IsUnderline());
		font = FontFactory.CreateFont(textPath.FontFamilyName(), fontSize, (FontStyle)style);
		try
		{
			style = (int)font.Style;
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			// Far alignment with the origin at y=fontSize puts the bottom of the text line at
			// fontSize, so the text lies above that point.
			stringFormat.LineAlignment = StringAlignment.Far;
			graphicsPath = new GraphicsPath();
			string text = PathResolver.ResolveText(textPath.Text());
			graphicsPath.AddString(text, font.FontFamily, style, fontSize, new PointF(0f, fontSize), stringFormat);
			textSize = MeasureText(text, font, stringFormat);
			return graphicsPath;
		}
		finally
		{
			// The font is disposed even when building the path throws.
			if (font != null)
			{
				((IDisposable)font).Dispose();
			}
		}
	}

	/// <summary>
	/// The bits follow FontStyle: bold 1, italic 2, underline 4, so bold with underline gives 5.
	/// </summary>
	private static int GetFontStyle(bool bold, bool italic, bool smallCaps, bool underline)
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
			return num | 4;
		}
		return num;
	}

	/// <summary>
	/// A 1×1 bitmap supplies a Graphics for measuring. The pixel size is divided by the DPI to get
	/// inches (192 px at 96 DPI is 2 inches) and then converted to points.
	/// </summary>
	private static SizeF MeasureText(string text, Font font, StringFormat format)
	{
		Bitmap bitmap = new Bitmap(1, 1);
		Graphics graphics = GraphicsFactory.FromImage(bitmap);
		SizeF result = graphics.MeasureString(text, font, PointF.Empty, format);
		float width = (float)MathHelper.InchToPoint(result.Width / graphics.DpiX);
		float height = (float)MathHelper.InchToPoint(result.Height / graphics.DpiY);
		graphics.Dispose();
		bitmap.Dispose();
		return new SizeF(width, height);
	}

	/// <summary>
	/// The reference box is either the path bounds or the origin with the measured text width and
	/// the font height. For a 100×20 box, the point (50,5) gives ratios 0.5 and 0.25: X picks the
	/// points on both guides, and Y is offset 0.25 of their distance from the top guide. Ratios are
	/// capped only at 1.
	/// </summary>
	private static Border2 WarpPath(GraphicsPath path, PathData2 topGuide, PathData2 bottomGuide, bool useBounds, float height, SizeF size)
	{
		float num;
		float num2;
		float num3;
		float num4;
		PointF[] array;
		if (useBounds)
		{
			RectangleF bounds = path.GetBounds();
			num = bounds.Left;
			num2 = bounds.Top;
			num3 = bounds.Width;
			num4 = bounds.Height;
		}
		else
		{
			num = 0f;
			num2 = 0f;
			num3 = size.Width;
			num4 = height;
		}
		array = path.PathPoints;
		PointInterpolator interpolator = new PointInterpolator();
		int num5 = 0;
		while (num5 < array.Length)
		{
			PointF point = array[num5];
			float ratioX = (point.X - num) / num3;
			float ratioY = (point.Y - num2) / num4;
			if (ratioX > 1f)
			{
				ratioX = 1f;
			}
			if (ratioY > 1f)
			{
				ratioY = 1f;
			}
			PointF p = interpolator.GetPointAt(topGuide, ratioX);
			PointF p2 = interpolator.GetPointAt(bottomGuide, ratioX);
			float distance = PointInterpolator.Distance(p, p2);
			PointF other = PointInterpolator.PointAlong(p, p2, distance * ratioY);
			array[num5] = other;
			num5++;
		}
		return BuildBorder(array, path.PathTypes);
	}

	/// <summary>
	/// Rebuilds figures from GDI+ point types: 0 starts a figure, 1 extends a line run, 3 collects
	/// Bezier points, and flag 0x80 adds the figure to the border. A figure is added only when that
	/// flag appears.
	/// </summary>
	private static Border2 BuildBorder(PointF[] points, byte[] types)
	{
		Border2 border = new Border2();
		PathData2 figure = null;
		PointF[] array = new PointF[4]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		};
		PointF pointF = PointF.Empty;
		int num = 0;
		LineSegment line = null;
		for (int i = 0; i < points.Length; i++)
		{
			float x = points[i].X;
			float y = points[i].Y;
			if (types[i] == 0)
			{
				figure = new PathData2();
				figure.SetClosed(true);
				line = null;
				pointF = new PointF(x, y);
				continue;
			}
			if ((types[i] & 3) != 3)
			{
				if ((types[i] & 1) == 1)
				{
					if (line == null)
					{
						line = new LineSegment();
						((IGeometryNode)figure).AddChild(line);
						// A new line run starts at the previous point, so it joins the preceding
						// segment.
						line.Points().Add(pointF);
					}
					pointF = new PointF(x, y);
					line.Points().Add(pointF);
				}
			}
			else
			{
				line = null;
				if (num == 0)
				{
					array = new PointF[4]
					{
						PointF.Empty,
						PointF.Empty,
						PointF.Empty,
						PointF.Empty
					};
					// Each curve gets a fresh array whose first point is the current point,
					// followed by three type-3 points.
					array[0] = pointF;
				}
				num++;
				array[num] = new PointF(x, y);
				if (num == 3)
				{
					num = 0;
					((IGeometryNode)figure).AddChild(new BezierSegment(array));
					pointF = array[3];
				}
			}
			if ((types[i] & 0x80) == 128)
			{
				((IGeometryNode)border).AddChild(figure);
				figure = new PathData2();
				figure.SetClosed(true);
				line = null;
				num = 0;
			}
		}
		return border;
	}
}
