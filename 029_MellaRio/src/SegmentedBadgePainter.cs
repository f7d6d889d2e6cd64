/*
 * Fills and outlines a rectangle split into three bevelled faces, then draws the label. DrawShape
 * works out one depth from the bounds height and uses it to place seven points. It fills the faces
 * with the plain fill brush and two gradient brushes, then strokes the same faces as a single
 * path. The fill and the line are each checked on their own, so either pass can run alone. A depth
 * of zero replaces the faces with a filled rectangle and an outlined ellipse.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Draws a framed badge whose bevel depth comes from the first adjustment value, shading three
/// faces per layout chosen by Shape.Level.
/// </summary>
internal class SegmentedBadgePainter : ShapeRenderer7
{
	internal SegmentedBadgePainter(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape)
	{
	}

	internal override void DrawShape()
	{
		// OriginalLeft and OriginalTop position the badge, and only its width and height come from
		// the shape's bounds, so every point below is offset by num and num2.
		float num = OriginalLeft;
		float num2 = OriginalTop;
		float width = Shape.GetBounds().Width;
		float height = Shape.GetBounds().Height;
		RectangleF rectangleF = new RectangleF(num, num2, width, height);
		// The mode is saved here and restored as the very last step, after DrawLabel, so
		// anti-aliasing covers the faces, the outline and the label alike.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// The plain brush spans the whole badge rectangle. Faces that need shading get their own
		// gradient brushes, built later over smaller rectangles.
		Brush brush = CapRenderer.CreateFillBrush(Shape.GetFill(), rectangleF);
		Pen pen = CapRenderer.CreatePen(Shape.GetLine());
		// Seven points cover every level: the cut corners plus the inner corner that the three
		// faces share. Each case refills the array in both the fill pass and the outline pass, so
		// neither pass relies on values left by the other.
		PointF[] array = new PointF[7];
		float num3 = 0f;
		// The depth num3 is a share of the bounds height. With no adjustments, or an empty list,
		// it is 0.24 of the height, so a badge 50 high gets a depth of 12.
		if (Shape.Adjustments == null)
		{
			num3 = rectangleF.Height * 0.24f;
		}
		else if (Shape.Adjustments.Values.Count > 0)
		{
			int num4 = 0;
			// Only the first value is read, and it is taken as parts per 100000 of the height: a
			// value of 25000 on a badge 50 high gives 50 * 25000 / 100000 = 12.5.
			num3 = rectangleF.Height * Convert.ToSingle(Shape.Adjustments.Values[num4]) / 100000f;
		}
		else
		{
			num3 = rectangleF.Height * 0.24f;
		}
		if (!Shape.GetFill().IsNone())
		{
			// A depth of zero leaves no faces to shade, so the whole rectangle gets the plain
			// brush. This happens with an adjustment of 0 or a height of zero.
			if (num3 == 0f)
			{
				Canvas.FillRectangle(brush, rectangleF);
			}
			else
			{
				// Levels other than 1 to 4 match no case, so nothing is filled for them.
				switch (Shape.Level)
				{
				case 1:
				{
					// Level 1 trace with the badge at (0,0), 100 by 50 and depth 12: the points
					// are (0,12), (12,0), (100,0), (88,12), (100,38), (88,50) and (0,50). The
					// faces are the top 0-1-2-3, the front 0-3-5-6 and the right 3-2-4-5.
					array[0] = new PointF(num, num3 + num2);
					array[1] = new PointF(num3 + num, num2);
					array[2] = new PointF(rectangleF.Width + num, num2);
					array[3] = new PointF(rectangleF.Width - num3 + num, num3 + num2);
					array[4] = new PointF(rectangleF.Width + num, rectangleF.Height - num3 + num2);
					array[5] = new PointF(rectangleF.Width - num3 + num, rectangleF.Height + num2);
					array[6] = new PointF(num, rectangleF.Height + num2);
					GraphicsPath graphicsPath = new GraphicsPath();
					// The top face's gradient spans the full width and the depth's height, which
					// is (0,0,100,12) in the trace above.
					RectangleF rect = new RectangleF(num, num2, width, num3);
					graphicsPath.AddLine(array[0], array[1]);
					graphicsPath.AddLine(array[1], array[2]);
					graphicsPath.AddLine(array[2], array[3]);
					graphicsPath.AddLine(array[3], array[0]);
					graphicsPath.CloseFigure();
					Canvas.FillPath(CapRenderer.CreateGradientBrush(Shape.GetFill(), rect, 1f, 20f), graphicsPath);
					GraphicsPath graphicsPath2 = new GraphicsPath();
					graphicsPath2.AddLine(array[0], array[3]);
					graphicsPath2.AddLine(array[3], array[5]);
					graphicsPath2.AddLine(array[5], array[6]);
					graphicsPath2.AddLine(array[6], array[0]);
					graphicsPath2.CloseFigure();
					// In this level only the front face uses the plain brush.
					Canvas.FillPath(brush, graphicsPath2);
					GraphicsPath graphicsPath3 = new GraphicsPath();
					// The right face's gradient covers a strip as wide as the depth at the right
					// edge, (88,0,12,50) in the trace. The two gradient calls differ only in their
					// last two arguments, 1 and 20 against 0.8 and 0.
					RectangleF rect2 = new RectangleF(num + width - num3, num2, num3, height);
					graphicsPath3.AddLine(array[3], array[2]);
					graphicsPath3.AddLine(array[2], array[4]);
					graphicsPath3.AddLine(array[4], array[5]);
					graphicsPath3.AddLine(array[5], array[3]);
					graphicsPath3.CloseFigure();
					Canvas.FillPath(CapRenderer.CreateGradientBrush(Shape.GetFill(), rect2, 0.8f, 0f), graphicsPath3);
					break;
				}
				case 2:
				{
					// Level 2 trace with the same 100 by 50 badge and depth 12: the points are
					// (0,38), (0,0), (88,0), (88,38), (100,12), (100,50) and (12,50). The large
					// face 0-1-2-3 takes the plain brush.
					array[0] = new PointF(num, rectangleF.Height - num3 + num2);
					array[1] = new PointF(num, num2);
					array[2] = new PointF(rectangleF.Width - num3 + num, num2);
					array[3] = new PointF(rectangleF.Width - num3 + num, rectangleF.Height - num3 + num2);
					array[4] = new PointF(rectangleF.Width + num, num3 + num2);
					array[5] = new PointF(rectangleF.Width + num, rectangleF.Height + num2);
					array[6] = new PointF(num3 + num, rectangleF.Height + num2);
					GraphicsPath graphicsPath4 = new GraphicsPath();
					graphicsPath4.AddLine(array[0], array[1]);
					graphicsPath4.AddLine(array[1], array[2]);
					graphicsPath4.AddLine(array[2], array[3]);
					graphicsPath4.AddLine(array[3], array[0]);
					graphicsPath4.CloseFigure();
					Canvas.FillPath(brush, graphicsPath4);
					GraphicsPath graphicsPath5 = new GraphicsPath();
					// This gradient rectangle starts one depth down and keeps the rest of the
					// height, which is (0,12,100,38) in the trace.
					RectangleF rect3 = new RectangleF(num, num2 + num3, width, height - num3);
					graphicsPath5.AddLine(array[3], array[2]);
					graphicsPath5.AddLine(array[2], array[4]);
					graphicsPath5.AddLine(array[4], array[5]);
					graphicsPath5.AddLine(array[5], array[3]);
					graphicsPath5.CloseFigure();
					Canvas.FillPath(CapRenderer.CreateGradientBrush(Shape.GetFill(), rect3, 0.8f, 0f), graphicsPath5);
					GraphicsPath graphicsPath6 = new GraphicsPath();
					// Face 0-3-5-6 is shaded over the right-edge strip (88,0,12,50), not over its
					// own area.
					RectangleF rect4 = new RectangleF(num + width - num3, num2, num3, height);
					graphicsPath6.AddLine(array[0], array[3]);
					graphicsPath6.AddLine(array[3], array[5]);
					graphicsPath6.AddLine(array[5], array[6]);
					graphicsPath6.AddLine(array[6], array[0]);
					graphicsPath6.CloseFigure();
					Canvas.FillPath(CapRenderer.CreateGradientBrush(Shape.GetFill(), rect4, 1f, 20f), graphicsPath6);
					break;
				}
				case 3:
				{
					// Level 3 trace: the points are (0,12), (12,0), (100,0), (100,38), (12,38),
					// (0,50) and (88,50). Face 1-2-3-4 takes the plain brush, while the left face
					// 1-4-5-0 and the bottom face 4-5-6-3 take gradients.
					array[0] = new PointF(num, num3 + num2);
					array[1] = new PointF(num3 + num, num2);
					array[2] = new PointF(rectangleF.Width + num, num2);
					array[3] = new PointF(rectangleF.Width + num, rectangleF.Height - num3 + num2);
					array[4] = new PointF(num3 + num, rectangleF.Height - num3 + num2);
					array[5] = new PointF(num, rectangleF.Height + num2);
					array[6] = new PointF(rectangleF.Width - num3 + num, rectangleF.Height + num2);
					GraphicsPath graphicsPath7 = new GraphicsPath();
					graphicsPath7.AddLine(array[1], array[2]);
					graphicsPath7.AddLine(array[2], array[3]);
					graphicsPath7.AddLine(array[3], array[4]);
					graphicsPath7.AddLine(array[4], array[1]);
					graphicsPath7.CloseFigure();
					Canvas.FillPath(brush, graphicsPath7);
					GraphicsPath graphicsPath8 = new GraphicsPath();
					RectangleF rect5 = new RectangleF(num, num2, width, num3);
					graphicsPath8.AddLine(array[1], array[4]);
					graphicsPath8.AddLine(array[4], array[5]);
					graphicsPath8.AddLine(array[5], array[0]);
					graphicsPath8.AddLine(array[0], array[1]);
					graphicsPath8.CloseFigure();
					Canvas.FillPath(CapRenderer.CreateGradientBrush(Shape.GetFill(), rect5, 0.8f, 0f), graphicsPath8);
					GraphicsPath graphicsPath9 = new GraphicsPath();
					// Both gradient rectangles in this level are the same top strip of full width
					// and depth height, so only the last two arguments change the shading.
					RectangleF rect6 = new RectangleF(num, num2, width, num3);
					graphicsPath9.AddLine(array[4], array[5]);
					graphicsPath9.AddLine(array[5], array[6]);
					graphicsPath9.AddLine(array[6], array[3]);
					graphicsPath9.AddLine(array[3], array[4]);
					graphicsPath9.CloseFigure();
					Canvas.FillPath(CapRenderer.CreateGradientBrush(Shape.GetFill(), rect6, 1f, 20f), graphicsPath9);
					break;
				}
				case 4:
				{
					// Level 4 trace: the points are (0,0), (88,0), (100,12), (12,12), (100,50),
					// (12,50) and (0,38). The top face 0-1-2-3 and the left face 3-0-6-5 take
					// gradients over the top strip, and face 3-2-4-5 takes the plain brush.
					array[0] = new PointF(num, num2);
					array[1] = new PointF(rectangleF.Width - num3 + num, num2);
					array[2] = new PointF(rectangleF.Width + num, num3 + num2);
					array[3] = new PointF(num3 + num, num3 + num2);
					array[4] = new PointF(rectangleF.Width + num, rectangleF.Height + num2);
					array[5] = new PointF(num3 + num, rectangleF.Height + num2);
					array[6] = new PointF(num, rectangleF.Height - num3 + num2);
					GraphicsPath graphicsPath10 = new GraphicsPath();
					RectangleF rect7 = new RectangleF(num, num2, width, num3);
					graphicsPath10.AddLine(array[0], array[1]);
					graphicsPath10.AddLine(array[1], array[2]);
					graphicsPath10.AddLine(array[2], array[3]);
					graphicsPath10.AddLine(array[3], array[0]);
					graphicsPath10.CloseFigure();
					Canvas.FillPath(CapRenderer.CreateGradientBrush(Shape.GetFill(), rect7, 1f, 20f), graphicsPath10);
					GraphicsPath graphicsPath11 = new GraphicsPath();
					RectangleF rect8 = new RectangleF(num, num2, width, num3);
					graphicsPath11.AddLine(array[3], array[0]);
					graphicsPath11.AddLine(array[0], array[6]);
					graphicsPath11.AddLine(array[6], array[5]);
					graphicsPath11.AddLine(array[5], array[3]);
					graphicsPath11.CloseFigure();
					Canvas.FillPath(CapRenderer.CreateGradientBrush(Shape.GetFill(), rect8, 0.8f, 0f), graphicsPath11);
					GraphicsPath graphicsPath12 = new GraphicsPath();
					graphicsPath12.AddLine(array[3], array[2]);
					graphicsPath12.AddLine(array[2], array[4]);
					graphicsPath12.AddLine(array[4], array[5]);
					graphicsPath12.AddLine(array[5], array[3]);
					graphicsPath12.CloseFigure();
					Canvas.FillPath(brush, graphicsPath12);
					break;
				}
				}
			}
		}
		if (!Shape.GetLine().IsNone())
		{
			// With zero depth the outline is an ellipse inside the bounds, not a rectangle. The
			// int casts truncate the coordinates, so a left of 10.7 is drawn at 10.
			if (num3 == 0f)
			{
				Canvas.DrawEllipse(pen, (int)num, (int)num2, (int)width, (int)height);
			}
			else
			{
				// As in the fill pass, levels outside 1 to 4 draw no outline.
				switch (Shape.Level)
				{
				case 1:
				{
					// All three faces are traced into one figure and stroked once, so an edge
					// shared by two faces is stroked twice. AddLine joins a segment that starts
					// away from the last end point with an extra line. Here that line runs from
					// point 0 to point 3, which is already a face edge, so the drawn outline does
					// not change. CloseFigure then joins the final point back to the first.
					GraphicsPath graphicsPath13 = new GraphicsPath();
					array[0] = new PointF(num, num3 + num2);
					array[1] = new PointF(num3 + num, num2);
					array[2] = new PointF(rectangleF.Width + num, num2);
					array[3] = new PointF(rectangleF.Width - num3 + num, num3 + num2);
					array[4] = new PointF(rectangleF.Width + num, rectangleF.Height - num3 + num2);
					array[5] = new PointF(rectangleF.Width - num3 + num, rectangleF.Height + num2);
					array[6] = new PointF(num, rectangleF.Height + num2);
					graphicsPath13.AddLine(array[0], array[1]);
					graphicsPath13.AddLine(array[1], array[2]);
					graphicsPath13.AddLine(array[2], array[3]);
					graphicsPath13.AddLine(array[3], array[0]);
					graphicsPath13.AddLine(array[0], array[3]);
					graphicsPath13.AddLine(array[3], array[5]);
					graphicsPath13.AddLine(array[5], array[6]);
					graphicsPath13.AddLine(array[6], array[0]);
					graphicsPath13.AddLine(array[3], array[2]);
					graphicsPath13.AddLine(array[2], array[4]);
					graphicsPath13.AddLine(array[4], array[5]);
					graphicsPath13.AddLine(array[5], array[3]);
					graphicsPath13.CloseFigure();
					Canvas.DrawPath(pen, graphicsPath13);
					break;
				}
				case 2:
				{
					// The joining lines added between faces in this level run along the existing
					// edge between points 0 and 3.
					GraphicsPath graphicsPath14 = new GraphicsPath();
					array[0] = new PointF(num, rectangleF.Height - num3 + num2);
					array[1] = new PointF(num, num2);
					array[2] = new PointF(rectangleF.Width - num3 + num, num2);
					array[3] = new PointF(rectangleF.Width - num3 + num, rectangleF.Height - num3 + num2);
					array[4] = new PointF(rectangleF.Width + num, num3 + num2);
					array[5] = new PointF(rectangleF.Width + num, rectangleF.Height + num2);
					array[6] = new PointF(num3 + num, rectangleF.Height + num2);
					graphicsPath14.AddLine(array[0], array[1]);
					graphicsPath14.AddLine(array[1], array[2]);
					graphicsPath14.AddLine(array[2], array[3]);
					graphicsPath14.AddLine(array[3], array[0]);
					graphicsPath14.AddLine(array[3], array[2]);
					graphicsPath14.AddLine(array[2], array[4]);
					graphicsPath14.AddLine(array[4], array[5]);
					graphicsPath14.AddLine(array[5], array[3]);
					graphicsPath14.AddLine(array[0], array[3]);
					graphicsPath14.AddLine(array[3], array[5]);
					graphicsPath14.AddLine(array[5], array[6]);
					graphicsPath14.AddLine(array[6], array[0]);
					graphicsPath14.CloseFigure();
					Canvas.DrawPath(pen, graphicsPath14);
					break;
				}
				case 3:
				{
					// Here the joining line and the closing line both run along the existing edge
					// between points 1 and 4.
					GraphicsPath graphicsPath15 = new GraphicsPath();
					array[0] = new PointF(num, num3 + num2);
					array[1] = new PointF(num3 + num, num2);
					array[2] = new PointF(rectangleF.Width + num, num2);
					array[3] = new PointF(rectangleF.Width + num, rectangleF.Height - num3 + num2);
					array[4] = new PointF(num3 + num, rectangleF.Height - num3 + num2);
					array[5] = new PointF(num, rectangleF.Height + num2);
					array[6] = new PointF(rectangleF.Width - num3 + num, rectangleF.Height + num2);
					graphicsPath15.AddLine(array[1], array[2]);
					graphicsPath15.AddLine(array[2], array[3]);
					graphicsPath15.AddLine(array[3], array[4]);
					graphicsPath15.AddLine(array[4], array[1]);
					graphicsPath15.AddLine(array[1], array[4]);
					graphicsPath15.AddLine(array[4], array[5]);
					graphicsPath15.AddLine(array[5], array[0]);
					graphicsPath15.AddLine(array[0], array[1]);
					graphicsPath15.AddLine(array[4], array[5]);
					graphicsPath15.AddLine(array[5], array[6]);
					graphicsPath15.AddLine(array[6], array[3]);
					graphicsPath15.AddLine(array[3], array[4]);
					graphicsPath15.CloseFigure();
					Canvas.DrawPath(pen, graphicsPath15);
					break;
				}
				case 4:
				{
					// The repeated segment from 3 to 0 first gets a joining line from 0 to 3, and
					// the figure closes from 3 to 0. Both lie on an existing face edge.
					GraphicsPath graphicsPath16 = new GraphicsPath();
					array[0] = new PointF(num, num2);
					array[1] = new PointF(rectangleF.Width - num3 + num, num2);
					array[2] = new PointF(rectangleF.Width + num, num3 + num2);
					array[3] = new PointF(num3 + num, num3 + num2);
					array[4] = new PointF(rectangleF.Width + num, rectangleF.Height + num2);
					array[5] = new PointF(num3 + num, rectangleF.Height + num2);
					array[6] = new PointF(num, rectangleF.Height - num3 + num2);
					graphicsPath16.AddLine(array[0], array[1]);
					graphicsPath16.AddLine(array[1], array[2]);
					graphicsPath16.AddLine(array[2], array[3]);
					graphicsPath16.AddLine(array[3], array[0]);
					graphicsPath16.AddLine(array[3], array[0]);
					graphicsPath16.AddLine(array[0], array[6]);
					graphicsPath16.AddLine(array[6], array[5]);
					graphicsPath16.AddLine(array[5], array[3]);
					graphicsPath16.AddLine(array[3], array[2]);
					graphicsPath16.AddLine(array[2], array[4]);
					graphicsPath16.AddLine(array[4], array[5]);
					graphicsPath16.AddLine(array[5], array[3]);
					graphicsPath16.CloseFigure();
					Canvas.DrawPath(pen, graphicsPath16);
					break;
				}
				}
			}
		}
		// The label is drawn after the fill and the outline, so it sits on top of the faces.
		base.DrawLabel();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
