/*
 * Draws lines and rectangle outlines on a Canvas with pens built from an ElementStyle, and tests
 * points against rectangles. The line and rectangle overloads all end in DrawLineCoords or
 * DrawRectangleCoords. Each of these draws only when the style's HasMode is true, gets a pen from
 * CreateDashedPen and disposes it after the single draw call. The integer Point and Rectangle
 * overloads convert their arguments to float forms and delegate to the float versions.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LineStyleRenderer
{
	public static void DrawLineCoords(Canvas canvas, float x1, float y1, float x2, float y2, ElementStyle style)
	{
		// A style whose HasMode is false draws nothing and creates no pen.
		if (style.HasMode())
		{
			using (Pen pen = LineStyleRenderer.CreateDashedPen(style))
			{
				canvas.DrawLine(pen, x1, y1, x2, y2);
			}
		}
	}

	public static void DrawLineBetween(Canvas canvas, System.Drawing.PointF start, System.Drawing.PointF end, ElementStyle style)
	{
		LineStyleRenderer.DrawLineCoords(canvas, start.X, start.Y, end.X, end.Y, style);
	}

	public static void DrawRectangleOutline(Canvas canvas, System.Drawing.RectangleF rect, ElementStyle style)
	{
		LineStyleRenderer.DrawRectangleCoords(canvas, rect.X, rect.Y, rect.Width, rect.Height, style);
	}

	/// <summary>
	/// Returns true when the point lies outside the rectangle on either axis and false when it lies
	/// within it, edges included. For example, (5,5) against (0,0,10,10) gives false and (11,5)
	/// gives true.
	/// </summary>
	public static bool IsPointInsideRect(System.Drawing.PointF point, System.Drawing.RectangleF rect)
	{
		if (!(point.X < rect.X | point.X > rect.Right))
		{
			if (!(point.Y < rect.Y | point.Y > rect.Bottom))
			{
				return false;
			}
		}
		return true;
	}

	public static void DrawRectangleCoords(Canvas canvas, float x, float y, float width, float height, ElementStyle style)
	{
		if (style.HasMode())
		{
			using (Pen pen = LineStyleRenderer.CreateDashedPen(style))
			{
				canvas.DrawRectangle(pen, x, y, width, height);
			}
		}
	}

	/// <summary>
	/// The caller owns the returned pen and must dispose it. The dash patterns are multiplied by
	/// the pen width, so a width-2 Dash draws 14 units on and 8 off.
	/// </summary>
	public static Pen CreateDashedPen(ElementStyle style)
	{
		float width = (float)style.GetSegments().Width();
		Pen pen = new Pen(style.GetColor(), width);
		switch (style.GetSegments().Theme())
		{
		case ItemStyle.Dash:
			pen.DashStyle = DashStyle.Custom;
			// Only widths 1, 2 and 3 get a pattern here; any other width keeps the Custom style
			// with no pattern set by this method.
			if (width == 1f)
			{
				pen.DashPattern = new float[] { 19f, 5f };
			}
			else if (width == 2f || width == 3f)
			{
				pen.DashPattern = new float[] { 7f, 4f };
			}
			break;
		case ItemStyle.Dot:
			pen.DashStyle = DashStyle.Custom;
			if (width == 1f)
			{
				pen.DashPattern = new float[] { 3f, 3f };
			}
			else if (width == 2f || width == 3f)
			{
				pen.DashPattern = new float[] { 2f, 4f };
			}
			break;
		case ItemStyle.DashDot:
			pen.DashStyle = DashStyle.Custom;
			if (width == 1f)
			{
				pen.DashPattern = new float[] { 9f, 6f, 3f, 6f };
			}
			else if (width == 2f || width == 3f)
			{
				pen.DashPattern = new float[] { 7f, 4f, 2f, 4f };
			}
			break;
		case ItemStyle.DashDotDot:
			pen.DashStyle = DashStyle.Custom;
			if (width == 1f)
			{
				pen.DashPattern = new float[] { 9f, 3f, 3f, 3f, 3f, 3f };
			}
			else if (width == 2f || width == 3f)
			{
				pen.DashPattern = new float[] { 7f, 4f, 2f, 4f, 2f, 4f };
			}
			break;
		// The three gray cases replace the colored pen with one drawn by a black-on-white hatch
		// brush at 70, 50 or 25 percent, so the style's color is not used.
		case ItemStyle.DarkGray:
			pen.Dispose();
			using (HatchBrush brush = new HatchBrush(HatchStyle.Percent70, Color.Black, Color.White))
			{
				pen = new Pen(brush, width);
			}
			break;
		case ItemStyle.MediumGray:
			pen.Dispose();
			using (HatchBrush brush = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White))
			{
				pen = new Pen(brush, width);
			}
			break;
		case ItemStyle.LightGray:
			pen.Dispose();
			using (HatchBrush brush = new HatchBrush(HatchStyle.Percent25, Color.Black, Color.White))
			{
				pen = new Pen(brush, width);
			}
			break;
		// Any other theme keeps the style's color and width and draws a solid line.
		default:
			pen.DashStyle = DashStyle.Solid;
			break;
		}
		return pen;
	}

	/// <summary>
	/// Integer points convert exactly to float, so this draws the same line as the PointF overload.
	/// </summary>
	public static void DrawLineBetween(Canvas canvas, System.Drawing.Point start, System.Drawing.Point end, ElementStyle style)
	{
		System.Drawing.PointF startF = new System.Drawing.PointF((float)start.X, (float)start.Y);
		System.Drawing.PointF endF = new System.Drawing.PointF((float)end.X, (float)end.Y);
		LineStyleRenderer.DrawLineBetween(canvas, startF, endF, style);
	}

	public static void DrawRectangleOutline(Canvas canvas, System.Drawing.Rectangle rect, ElementStyle style)
	{
		System.Drawing.RectangleF rectF = new System.Drawing.RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
		LineStyleRenderer.DrawRectangleOutline(canvas, rectF, style);
	}

	public static bool IsPointInsideRect(System.Drawing.Point point, System.Drawing.Rectangle rect)
	{
		System.Drawing.PointF pointF = new System.Drawing.PointF((float)point.X, (float)point.Y);
		System.Drawing.RectangleF rectF = new System.Drawing.RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
		return LineStyleRenderer.IsPointInsideRect(pointF, rectF);
	}

	public static bool IsPointInsideRect(System.Drawing.PointF point, System.Drawing.Rectangle rect)
	{
		System.Drawing.RectangleF rectF = new System.Drawing.RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
		return LineStyleRenderer.IsPointInsideRect(point, rectF);
	}

	public static bool IsPointInsideRect(System.Drawing.Point point, System.Drawing.RectangleF rect)
	{
		System.Drawing.PointF pointF = new System.Drawing.PointF((float)point.X, (float)point.Y);
		return LineStyleRenderer.IsPointInsideRect(pointF, rect);
	}
}
