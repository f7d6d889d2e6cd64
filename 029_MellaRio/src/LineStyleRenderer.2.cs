/*
 * Draws lines and rectangles on a Canvas with pens built from a DataSeries style, and tests points
 * against rectangles. CreatePen turns the style's colour, line weight and pattern into a GDI+ Pen;
 * the XY draw methods skip inactive styles, create the pen, draw, and dispose the pen in a finally
 * block. Overloads taking integer Point and Rectangle make float copies and forward to the float
 * versions.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LineStyleRenderer
{
	public static void DrawLineXY(Canvas context, float x1, float y1, float x2, float y2, DataSeries style)
	{
		if (style.IsActive)
		{
			Pen pen = CreatePen(style);
			try
			{
				context.DrawLine(pen, x1, y1, x2, y2);
			}
			finally
			{
				pen?.Dispose();
			}
		}
	}

	public static void DrawLine(Canvas context, PointF start, PointF end, DataSeries style)
	{
		DrawLineXY(context, start.X, start.Y, end.X, end.Y, style);
	}

	public static void DrawRectangle(Canvas context, RectangleF rect, DataSeries style)
	{
		DrawRectangleXY(context, rect.X, rect.Y, rect.Width, rect.Height, style);
	}

	public static bool ContainsPoint(PointF point, RectangleF rect)
	{
		if (point.X < rect.X | point.X > rect.Right || point.Y < rect.Y || point.Y > rect.Bottom)
		{
			return true;
		}
		return false;
	}

	public static void DrawRectangleXY(Canvas context, float x, float y, float width, float height, DataSeries style)
	{
		if (style.IsActive)
		{
			Pen pen = CreatePen(style);
			try
			{
				context.DrawRectangle(pen, x, y, width, height);
			}
			finally
			{
				pen?.Dispose();
			}
		}
	}

	/// <summary>
	/// The returned pen belongs to the caller, who must dispose it as DrawLineXY and
	/// DrawRectangleXY do. The line weight becomes the pen width, and dash arrays are picked for
	/// weights 1, 2 and 3, with weights 2 and 3 sharing the same arrays.
	/// </summary>
	public static Pen CreatePen(DataSeries style)
	{
		float num = (float)style.LineFormat.Weight;
		Pen pen = new Pen(style.Color(), num);
		switch (style.LineFormat.Pattern)
		{
		case Alignment8.Solid:
			pen.DashStyle = DashStyle.Solid;
			break;
		// GDI+ scales DashPattern entries by pen width, so weight 2 with {7, 4} draws 14-unit
		// dashes separated by 8-unit gaps, while weight 1 uses longer {19, 5} segments.
		case Alignment8.Dash:
			pen.DashStyle = DashStyle.Custom;
			if (num == 1f)
			{
				pen.DashPattern = new float[2]
				{
					19f,
					5f
				};
				break;
			}
			if (num == 2f)
			{
				pen.DashPattern = new float[2]
				{
					7f,
					4f
				};
				break;
			}
			if (num == 3f)
			{
				pen.DashPattern = new float[2]
				{
					7f,
					4f
				};
			}
			break;
		case Alignment8.Dot:
			pen.DashStyle = DashStyle.Custom;
			if (num == 1f)
			{
				pen.DashPattern = new float[2]
				{
					3f,
					3f
				};
				break;
			}
			if (num == 2f)
			{
				pen.DashPattern = new float[2]
				{
					2f,
					4f
				};
				break;
			}
			if (num == 3f)
			{
				pen.DashPattern = new float[2]
				{
					2f,
					4f
				};
			}
			break;
		// Entries alternate between dash and gap: {9, 6, 3, 6} draws a long dash, a gap, a short
		// dot and another gap, then repeats.
		case Alignment8.DashDot:
			pen.DashStyle = DashStyle.Custom;
			if (num == 1f)
			{
				pen.DashPattern = new float[4]
				{
					9f,
					6f,
					3f,
					6f
				};
				break;
			}
			if (num == 2f)
			{
				pen.DashPattern = new float[4]
				{
					7f,
					4f,
					2f,
					4f
				};
				break;
			}
			if (num == 3f)
			{
				pen.DashPattern = new float[4]
				{
					7f,
					4f,
					2f,
					4f
				};
			}
			break;
		// Works like DashDot but with two dots per cycle: at weight 1, {9, 3, 3, 3, 3, 3} gives a
		// 9-unit dash followed by two 3-unit dots, each separated by a 3-unit gap.
		case Alignment8.DashDotDot:
			pen.DashStyle = DashStyle.Custom;
			if (num == 1f)
			{
				pen.DashPattern = new float[6]
				{
					9f,
					3f,
					3f,
					3f,
					3f,
					3f
				};
				break;
			}
			if (num == 2f)
			{
				pen.DashPattern = new float[6]
				{
					7f,
					4f,
					2f,
					4f,
					2f,
					4f
				};
				break;
			}
			if (num == 3f)
			{
				pen.DashPattern = new float[6]
				{
					7f,
					4f,
					2f,
					4f,
					2f,
					4f
				};
			}
			break;
		// The gray patterns throw away the coloured pen and build one from a black-on-white hatch
		// brush at the same width, so the style's colour is ignored; 70, 50 and 25 percent hatches
		// give dark, medium and light gray.
		case Alignment8.DarkGray:
			pen.Dispose();
			using (HatchBrush brush = new HatchBrush(HatchStyle.Percent70, Color.Black, Color.White))
			{
				pen = new Pen(brush, num);
			}
			break;
		case Alignment8.MediumGray:
			pen.Dispose();
			using (HatchBrush brush = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White))
			{
				pen = new Pen(brush, num);
			}
			break;
		case Alignment8.LightGray:
			pen.Dispose();
			using (HatchBrush brush = new HatchBrush(HatchStyle.Percent25, Color.Black, Color.White))
			{
				pen = new Pen(brush, num);
			}
			break;
		// Any other pattern value draws a solid line in the style's colour.
		default:
			pen.DashStyle = DashStyle.Solid;
			break;
		}
		return pen;
	}

	public static void DrawLine(Canvas context, Point start, Point end, DataSeries style)
	{
		PointF startF = new PointF(start.X, start.Y);
		PointF endF = new PointF(end.X, end.Y);
		DrawLine(context, startF, endF, style);
	}

	public static void DrawRectangle(Canvas context, Rectangle rect, DataSeries style)
	{
		RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		DrawRectangle(context, rectF, style);
	}

	public static bool ContainsPoint(Point point, Rectangle rect)
	{
		PointF pointF = new PointF(point.X, point.Y);
		RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		return ContainsPoint(pointF, rectF);
	}

	public static bool ContainsPoint(PointF point, Rectangle rect)
	{
		RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		return ContainsPoint(point, rectF);
	}

	public static bool ContainsPoint(Point point, RectangleF rect)
	{
		PointF pointF = new PointF(point.X, point.Y);
		return ContainsPoint(pointF, rect);
	}
}
