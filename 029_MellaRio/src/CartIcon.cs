/*
 * Draws a stack of three sheets: a front sheet with a curved bottom edge, and two L-shaped strips
 * stepped up and to the right behind it. Each step is layerOffsetX across and layerOffsetY up,
 * both fractions of the shape size. DrawShape fills all three with one brush when a fill is set,
 * strokes the same outlines with one pen when a line is set, and then calls DrawLabel. The steps
 * are kept in fields because DrawLabel reuses them. They are set only in DrawShape, so DrawLabel
 * run before it sees zeros.
 */
using MellaRio;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CartIcon : ShapeRenderer7
{
	/// <summary>
	/// Horizontal step between sheets, 7.4% of the bounds width, set at the start of DrawShape.
	/// </summary>
	private float layerOffsetX;

	/// <summary>
	/// Vertical step between sheets, 9.2% of the bounds height.
	/// </summary>
	private float layerOffsetY;

	internal CartIcon(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
	}

	internal override void DrawShape()
	{
		// For a 100 × 100 shape the steps are 7.4 and 9.2. The front sheet below is then 85.2 wide
		// and 81.6 high, and starts 18.4 below the top.
		layerOffsetX = 0.074f * Shape.GetBounds().Width;
		layerOffsetY = 0.092f * Shape.GetBounds().Height;
		// The current smoothing mode is saved so it can be restored at the end, which keeps
		// anti-aliasing to this method.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		RectangleF rectangleF = new RectangleF(OriginalLeft, OriginalTop + 2f * layerOffsetY, Shape.GetBounds().Width - 2f * layerOffsetX, Shape.GetBounds().Height - 2f * layerOffsetY);
		Pen pen = CapRenderer.CreatePen(Shape.GetLine());
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		// The brush is laid out over the front sheet's rectangle, and the same brush also fills
		// both back strips. Any position-dependent fill is therefore placed relative to the front
		// sheet.
		Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), graphicsPath);
		if (!Shape.GetFill().IsNone())
		{
			GraphicsPath graphicsPath3 = new GraphicsPath();
			PointF[] points = new PointF[4]
			{
				new PointF(rectangleF.X, rectangleF.Y),
				new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y),
				new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y + 0.8f * rectangleF.Height),
				new PointF(rectangleF.X, rectangleF.Y + 0.93f * rectangleF.Height)
			};
			// The bottom edge is a Bezier from the right side at 80% of the height to the left
			// side at 93%, with control points at the middle at 80% and 113%. Its lowest point
			// comes to about 99% of the height, so it stays inside the brush rectangle.
			PointF point = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height * 1.13f);
			PointF point2 = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + 0.8f * rectangleF.Height);
			graphicsPath3.AddLine(points[0], points[1]);
			graphicsPath3.AddLine(points[1], points[2]);
			graphicsPath3.AddBezier(points[2], point2, point, points[3]);
			graphicsPath3.AddLine(points[3], points[0]);
			graphicsPath3.CloseFigure();
			Canvas.FillPath(brush, graphicsPath3);
			GraphicsPath graphicsPath4 = new GraphicsPath();
			// The middle strip runs along the top and right of the front sheet, one step out. For
			// 100 × 100 it is a band from y 9.2 to 18.4 across x 7.4 to 92.6, plus a band from x
			// 85.2 to 92.6 that reaches down to y 75.2 (9.2 + 66).
			PointF[] points5 = new PointF[6]
			{
				new PointF(OriginalLeft + layerOffsetX, OriginalTop + 2f * layerOffsetY),
				new PointF(OriginalLeft + layerOffsetX, OriginalTop + layerOffsetY),
				new PointF(OriginalLeft + Shape.GetWidth() - layerOffsetX, OriginalTop + layerOffsetY),
				new PointF(OriginalLeft + Shape.GetWidth() - layerOffsetX, OriginalTop + layerOffsetY + 0.66f * Shape.GetHeight()),
				new PointF(OriginalLeft + Shape.GetWidth() - 2f * layerOffsetX, OriginalTop + layerOffsetY + 0.66f * Shape.GetHeight()),
				new PointF(OriginalLeft + Shape.GetWidth() - 2f * layerOffsetX, OriginalTop + 2f * layerOffsetY)
			};
			graphicsPath4.AddPolygon(points5);
			Canvas.FillPath(brush, graphicsPath4);
			GraphicsPath graphicsPath2 = new GraphicsPath();
			// The back strip repeats this one step further out, touching the top edge and the full
			// width, with its right band ending at 66% of the height.
			PointF[] points6 = new PointF[6]
			{
				new PointF(OriginalLeft + 2f * layerOffsetX, OriginalTop + layerOffsetY),
				new PointF(OriginalLeft + 2f * layerOffsetX, OriginalTop),
				new PointF(OriginalLeft + Shape.GetWidth(), OriginalTop),
				new PointF(OriginalLeft + Shape.GetWidth(), OriginalTop + 0.66f * Shape.GetHeight()),
				new PointF(OriginalLeft + Shape.GetWidth() - layerOffsetX, OriginalTop + 0.66f * Shape.GetHeight()),
				new PointF(OriginalLeft + Shape.GetWidth() - layerOffsetX, OriginalTop + layerOffsetY)
			};
			graphicsPath2.AddPolygon(points6);
			Canvas.FillPath(brush, graphicsPath2);
			graphicsPath3.Dispose();
			graphicsPath4.Dispose();
			graphicsPath2.Dispose();
		}
		if (!Shape.GetLine().IsNone())
		{
			// The stroke pass rebuilds exactly the fill geometry so that outlines sit on the
			// filled areas; a change to one pass has to be made to the other.
			GraphicsPath graphicsPath5 = new GraphicsPath();
			PointF[] points2 = new PointF[4]
			{
				new PointF(rectangleF.X, rectangleF.Y),
				new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y),
				new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y + 0.8f * rectangleF.Height),
				new PointF(rectangleF.X, rectangleF.Y + 0.93f * rectangleF.Height)
			};
			PointF point3 = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height * 1.13f);
			PointF point4 = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + 0.8f * rectangleF.Height);
			graphicsPath5.AddLine(points2[0], points2[1]);
			graphicsPath5.AddLine(points2[1], points2[2]);
			graphicsPath5.AddBezier(points2[2], point4, point3, points2[3]);
			graphicsPath5.AddLine(points2[3], points2[0]);
			graphicsPath5.CloseFigure();
			Canvas.DrawPath(pen, graphicsPath5);
			GraphicsPath graphicsPath6 = new GraphicsPath();
			PointF[] points3 = new PointF[6]
			{
				new PointF(OriginalLeft + layerOffsetX, OriginalTop + 2f * layerOffsetY),
				new PointF(OriginalLeft + layerOffsetX, OriginalTop + layerOffsetY),
				new PointF(OriginalLeft + Shape.GetWidth() - layerOffsetX, OriginalTop + layerOffsetY),
				new PointF(OriginalLeft + Shape.GetWidth() - layerOffsetX, OriginalTop + layerOffsetY + 0.66f * Shape.GetHeight()),
				new PointF(OriginalLeft + Shape.GetWidth() - 2f * layerOffsetX, OriginalTop + layerOffsetY + 0.66f * Shape.GetHeight()),
				new PointF(OriginalLeft + Shape.GetWidth() - 2f * layerOffsetX, OriginalTop + 2f * layerOffsetY)
			};
			graphicsPath6.AddPolygon(points3);
			Canvas.DrawPath(pen, graphicsPath6);
			GraphicsPath graphicsPath7 = new GraphicsPath();
			PointF[] points4 = new PointF[6]
			{
				new PointF(OriginalLeft + 2f * layerOffsetX, OriginalTop + layerOffsetY),
				new PointF(OriginalLeft + 2f * layerOffsetX, OriginalTop),
				new PointF(OriginalLeft + Shape.GetWidth(), OriginalTop),
				new PointF(OriginalLeft + Shape.GetWidth(), OriginalTop + 0.66f * Shape.GetHeight()),
				new PointF(OriginalLeft + Shape.GetWidth() - layerOffsetX, OriginalTop + 0.66f * Shape.GetHeight()),
				new PointF(OriginalLeft + Shape.GetWidth() - layerOffsetX, OriginalTop + layerOffsetY)
			};
			graphicsPath7.AddPolygon(points4);
			Canvas.DrawPath(pen, graphicsPath7);
			graphicsPath5.Dispose();
			graphicsPath6.Dispose();
			graphicsPath7.Dispose();
		}
		// The label is drawn before the smoothing mode is restored, so the text is anti-aliased
		// too.
		DrawLabel();
		Canvas.SetSmoothingMode(smoothingMode);
		// The null-conditional call lets a null pen from CreatePen pass without an exception.
		pen?.Dispose();
		graphicsPath.Dispose();
	}

	internal override void DrawLabel()
	{
		// Starts from the full bounds, not the front sheet. Half the line width is trimmed from
		// every side so the text stays inside the stroke, then padding is added on the aligned
		// side and the margins are applied.
		RectangleF rectangleF = Shape.GetBounds();
		if (!Shape.GetLine().IsNone())
		{
			rectangleF.Inflate(-(Shape.GetLine().GetWidth() / 2f), -(Shape.GetLine().GetWidth() / 2f));
		}
		float num = CapRenderer.MeasureFontPadding(Shape.GetFont());
		ShapeStyleKind alignment = Shape.GetHorizontalAlignment();
		if (alignment == ShapeStyleKind.Left || alignment == ShapeStyleKind.Distributed)
		{
			rectangleF.X += num;
		}
		else if (alignment == ShapeStyleKind.Right || alignment == ShapeStyleKind.Justify)
		{
			rectangleF.Width -= num;
		}
		rectangleF.X += (float)Shape.GetMargins().GetLeft();
		// Moving the top down two vertical steps and shortening the height by the same amount
		// lines the box up with the front sheet's top. The width loses three horizontal steps, one
		// more than the sheet loses.
		rectangleF.Y += (float)Shape.GetMargins().GetTop() + layerOffsetY * 2f;
		rectangleF.Height -= layerOffsetY * 2f;
		rectangleF.Width -= layerOffsetX * 3f;
		// When the remaining height is less than one line of text, the box grows to the font
		// height around the same centre. A box 10 high with a 16-high font moves up 3 and becomes
		// 16 high.
		if (rectangleF.Height < Shape.GetFont().Height)
		{
			float num2 = (Shape.GetFont().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num2, rectangleF.Width, Shape.GetFont().Height);
		}
		CapRenderer.DrawRotatedText(Canvas, Shape, rectangleF, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetTextColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
	}
}
