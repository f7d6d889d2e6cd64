/*
 * Draws a filled box with a four-point bent line and its label on a Canvas whose transform the
 * constructor may first mirror. The constructor picks a mirror from Shape.aora and multiplies it
 * into the canvas transform. DrawShape turns the adjust values in Shape.aorn.ktl into four points
 * and finds how far they reach outside the box. It then shifts the box so those points stay in
 * view, fills it, draws the lines and calls DrawLabel. DrawLabel repeats the same point and offset
 * sums so the text box lines up with the shifted box, then trims it for line width, font padding
 * and inset before drawing rotated text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShapeRenderer : ShapeRenderer7
	{
		internal FlippedShapeRenderer(Canvas head, float mLineWidth, float mDashGap, ShapeStyle5 lineEnd)
			: base(head, mLineWidth, mDashGap, lineEnd)
		{
			// Shape.aora selects a mirror sized by Shape.aotf(): 2 maps y to Height - y, 3 maps x
			// to Width - x and y to Height - y, 4 maps x to Width - x; any other value leaves the
			// canvas transform unchanged.
			switch (Shape.aora)
			{
			case 2:
			{
				Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.aotf().Height);
				Canvas.MultiplyTransform(matrix2);
				matrix2.Dispose();
				break;
			}
			case 3:
			{
				Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, Shape.aotf().Width, Shape.aotf().Height);
				Canvas.MultiplyTransform(matrix);
				matrix.Dispose();
				break;
			}
			case 4:
			{
				Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, Shape.aotf().Width, 0f);
				Canvas.MultiplyTransform(matrix3);
				matrix3.Dispose();
				break;
			}
			}
		}

		internal override void DrawShape()
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			float left = Shape.aosf();
			float top = Shape.aosg();
			float width = Shape.aosb();
			float height = Shape.aosd();
			float x1 = 0f;
			float y1 = 0f;
			float x2 = 0f;
			float y2 = 0f;
			float x3 = 0f;
			float y3 = 0f;
			float x4 = 0f;
			float y4 = 0f;
			// With no aorn, or an empty ktl, fixed default points are used; with width 120 and
			// height 80 they are (-10,15), (-20,15), (-20,80) and (-10,90.37).
			if (Shape.aorn != null)
			{
				if (Shape.aorn.ktl.Count > 0)
				{
					// Adjust values are in 1/100000 of the box size, stored y-first as pairs;
					// index 1 is x and 0 is y. E.g. -8333 on width 120 gives x1 = -10. Values
					// missing after the first take the defaults.
					x1 = (Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) : -8333f) / 100000f * width;
					y1 = Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f * height;
					x2 = (Shape.aorn.ktl.Count > 3 ? Convert.ToSingle(Shape.aorn.ktl[3]) : -16667f) / 100000f * width;
					y2 = (Shape.aorn.ktl.Count > 2 ? Convert.ToSingle(Shape.aorn.ktl[2]) : 18750f) / 100000f * height;
					x3 = (Shape.aorn.ktl.Count > 5 ? Convert.ToSingle(Shape.aorn.ktl[5]) : -16667f) / 100000f * width;
					y3 = (Shape.aorn.ktl.Count > 4 ? Convert.ToSingle(Shape.aorn.ktl[4]) : 100000f) / 100000f * height;
					x4 = (Shape.aorn.ktl.Count > 7 ? Convert.ToSingle(Shape.aorn.ktl[7]) : -8333f) / 100000f * width;
					y4 = (Shape.aorn.ktl.Count > 6 ? Convert.ToSingle(Shape.aorn.ktl[6]) : 112963f) / 100000f * height;
				}
				else
				{
					x1 = -0.08333f * width;
					y1 = 0.1875f * height;
					x2 = -0.16667f * width;
					y2 = 0.1875f * height;
					x3 = -0.16667f * width;
					y3 = 1f * height;
					x4 = -0.08333f * width;
					y4 = 1.12963f * height;
				}
			}
			else
			{
				x1 = -0.08333f * width;
				y1 = 0.1875f * height;
				x2 = -0.16667f * width;
				y2 = 0.1875f * height;
				x3 = -0.16667f * width;
				y3 = 1f * height;
				x4 = -0.08333f * width;
				y4 = 1.12963f * height;
			}
			// Nested ternaries give the minimum and maximum of the four values on each axis: the
			// smaller of x1 and x2 is compared with x3, then the result with x4.
			float minX = (x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3;
			minX = (x4 > minX) ? minX : x4;
			float maxX = (x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3;
			maxX = (x4 < maxX) ? maxX : x4;
			float minY = (y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3;
			minY = (y4 > minY) ? minY : y4;
			float maxY = (y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3;
			maxY = (y4 < maxY) ? maxY : y4;
			float offsetX = 0f;
			float overflowX = 0f;
			float offsetY = 0f;
			float overflowY = 0f;
			// offsetX moves the box right by as far as the points reach past its left edge, and
			// the overflow values record how far they reach past the right or bottom edge. With
			// the example points, minX -20 gives offsetX 20 and maxY 90.37 gives overflowY 10.37,
			// while minY 15 and maxX -10 add nothing.
			if (minX < 0f)
			{
				offsetX = -minX;
			}
			if (maxX > width)
			{
				overflowX = maxX - width;
			}
			if (maxY > height)
			{
				overflowY = maxY - height;
			}
			if (minY < 0f)
			{
				offsetY = -minY;
			}
			// A flip mirrors each coordinate about the box size and swaps the shift to the
			// opposite side's overflow, so the mirrored points still land in view. With the
			// example, a vertical flip gives y values 65, 65, 0 and -10.37 with offsetY 10.37, so
			// the lowest drawn y sits exactly at top.
			if (Shape.IsFlipHorizontal())
			{
				x1 = -x1 + width;
				x2 = -x2 + width;
				x3 = -x3 + width;
				x4 = -x4 + width;
				offsetX = overflowX;
			}
			if (Shape.IsFlipVertical())
			{
				y1 = -y1 + height;
				y2 = -y2 + height;
				y3 = -y3 + height;
				y4 = -y4 + height;
				offsetY = overflowY;
			}
			// The box keeps its width and height and is only moved by the offsets; the brush is
			// built on this rectangle's path.
			RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
			GraphicsPath boundsPath = new GraphicsPath();
			boundsPath.AddRectangle(bounds);
			Brush brush = CapRenderer.CreatePathBrush(Shape.aosj(), boundsPath);
			Pen pen = CapRenderer.CreatePen(Shape.aosk());
			// The fill is skipped when aosj().absu() is true, but the lines are still drawn.
			if (!Shape.aosj().absu())
			{
				graphicsPath.AddRectangle(bounds);
				Canvas.FillPath(brush, graphicsPath);
			}
			// Three segments join the points in order; the fourth line is vertical at x1 and spans
			// the full box height from its top.
			Canvas.DrawLine(pen, left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
			Canvas.DrawLine(pen, left + x2 + offsetX, top + y2 + offsetY, left + x3 + offsetX, top + y3 + offsetY);
			Canvas.DrawLine(pen, left + x3 + offsetX, top + y3 + offsetY, left + x4 + offsetX, top + y4 + offsetY);
			Canvas.DrawLine(pen, left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY);
			graphicsPath.Dispose();
			boundsPath.Dispose();
			// Texture and hatch brushes returned by CreatePathBrush are left undisposed here,
			// while other brushes and the pen are disposed.
			if (brush != null && !(brush is TextureBrush) && !(brush is HatchBrush))
			{
				brush.Dispose();
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			// The label is drawn last, so it is painted over the fill and the lines.
			DrawLabel();
		}

		/// <summary>
		/// Repeats DrawShape's point and offset sums but never mirrors the points, since only the
		/// offsets place the text; if the sums change in one method without the other, the text box
		/// no longer matches the drawn box.
		/// </summary>
		internal override void DrawLabel()
		{
			float left = Shape.aosf();
			float top = Shape.aosg();
			float width = Shape.aosb();
			float height = Shape.aosd();
			float x1 = 0f;
			float y1 = 0f;
			float x2 = 0f;
			float y2 = 0f;
			float x3 = 0f;
			float y3 = 0f;
			float x4 = 0f;
			float y4 = 0f;
			if (Shape.aorn != null)
			{
				if (Shape.aorn.ktl.Count > 0)
				{
					x1 = (Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) : -8333f) / 100000f * width;
					y1 = Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f * height;
					x2 = (Shape.aorn.ktl.Count > 3 ? Convert.ToSingle(Shape.aorn.ktl[3]) : -16667f) / 100000f * width;
					y2 = (Shape.aorn.ktl.Count > 2 ? Convert.ToSingle(Shape.aorn.ktl[2]) : 18750f) / 100000f * height;
					x3 = (Shape.aorn.ktl.Count > 5 ? Convert.ToSingle(Shape.aorn.ktl[5]) : -16667f) / 100000f * width;
					y3 = (Shape.aorn.ktl.Count > 4 ? Convert.ToSingle(Shape.aorn.ktl[4]) : 100000f) / 100000f * height;
					x4 = (Shape.aorn.ktl.Count > 7 ? Convert.ToSingle(Shape.aorn.ktl[7]) : -8333f) / 100000f * width;
					y4 = (Shape.aorn.ktl.Count > 6 ? Convert.ToSingle(Shape.aorn.ktl[6]) : 112963f) / 100000f * height;
				}
				else
				{
					x1 = -0.08333f * width;
					y1 = 0.1875f * height;
					x2 = -0.16667f * width;
					y2 = 0.1875f * height;
					x3 = -0.16667f * width;
					y3 = 1f * height;
					x4 = -0.08333f * width;
					y4 = 1.12963f * height;
				}
			}
			else
			{
				x1 = -0.08333f * width;
				y1 = 0.1875f * height;
				x2 = -0.16667f * width;
				y2 = 0.1875f * height;
				x3 = -0.16667f * width;
				y3 = 1f * height;
				x4 = -0.08333f * width;
				y4 = 1.12963f * height;
			}
			float minX = (x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3;
			minX = (x4 > minX) ? minX : x4;
			float maxX = (x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3;
			maxX = (x4 < maxX) ? maxX : x4;
			float minY = (y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3;
			minY = (y4 > minY) ? minY : y4;
			float maxY = (y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3;
			maxY = (y4 < maxY) ? maxY : y4;
			float offsetX = 0f;
			float overflowX = 0f;
			float offsetY = 0f;
			float overflowY = 0f;
			if (minX < 0f)
			{
				offsetX = -minX;
			}
			if (maxX > width)
			{
				overflowX = maxX - width;
			}
			if (maxY > height)
			{
				overflowY = maxY - height;
			}
			if (minY < 0f)
			{
				offsetY = -minY;
			}
			if (Shape.IsFlipHorizontal())
			{
				offsetX = overflowX;
			}
			if (Shape.IsFlipVertical())
			{
				offsetY = overflowY;
			}
			RectangleF textBounds = new RectangleF(left + offsetX, top + offsetY, width, height);
			// Unless aosk().aihl() is true, each side moves in by half of aihs(); for example aihs
			// 2 on a box 120 wide gives X + 1 and width 118.
			if (!Shape.aosk().aihl())
			{
				textBounds.Inflate(-(Shape.aosk().aihs() / 2f), -(Shape.aosk().aihs() / 2f));
			}
			float padding = CapRenderer.MeasureFontPadding(Shape.aosl());
			// Left and Justify shift the box right by the padding without narrowing it, General
			// and Right narrow it from the right, and any other kind gets no padding.
			if (Shape.aosn() == ShapeStyleKind.Left || Shape.aosn() == ShapeStyleKind.Justify)
			{
				textBounds.X += padding;
			}
			else if (Shape.aosn() == ShapeStyleKind.General || Shape.aosn() == ShapeStyleKind.Right)
			{
				textBounds.Width -= padding;
			}
			float insetX = 0f;
			float insetY = 0f;
			// The inset is only fetched when aorc exists and its aorz() is 0, and it moves the box
			// up and left; otherwise both stay 0.
			if (Shape.aorc != null && Shape.aorc.aorz() == 0)
			{
				ShapeRenderer7.GetTextInset(Shape, out insetX, out insetY);
			}
			textBounds.X -= insetX;
			textBounds.Y -= insetY;
			CapRenderer.DrawRotatedText(Canvas, Shape, textBounds, Shape.aosw(), Shape.aosr(), Shape.aosl(), Shape.aosm(), Shape.aosn(), Shape.aoso());
		}
	}
