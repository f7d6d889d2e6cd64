/*
 * Draws a shape from two paired side strokes, with a fill behind them, then its label. The corner
 * radius comes from the shape's first adjust value, or a default share of the height when there is
 * none. The fill and the outline each build their own path from the same radius. The canvas
 * smoothing mode is switched to anti-aliasing for the drawing and put back at the end, and the pen
 * made at the start is disposed once both paths are done.
 */
using System;
using System.Linq;

using System.Drawing.Drawing2D;
using System.Drawing;
internal class FramedShape : ShapeRenderer7
		{
			internal FramedShape(Canvas A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3)
			{
			}

			internal override void DrawShape()
			{
				// Saved so the caller's smoothing mode can be restored after the label is drawn.
				SmoothingMode smoothingMode_ = Canvas.SmoothingMode();
				Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
				// One pen serves the outline section and is disposed near the end; creating it
				// even when the line is none keeps the single disposal point.
				Pen pen_ = CapRenderer.CreatePen(Shape.GetLine());
				if (!Shape.GetFill().IsNone())
				{
					GraphicsPath graphicsPath_ = new GraphicsPath();
					PointF[] array_ = new PointF[4];
					float num_;
					// Without an adjust value the radius is 24% of the height, e.g. height 100
					// gives radius 24.
					if (Shape.Geometry == null || Shape.Geometry.AdjustValues.Count <= 0)
					{
						num_ = Shape.GetBounds().Height * 0.24f;
					}
					else
					{
						// Adjust values are scaled by 100000, so 24000 on a height of 100 gives
						// radius 24, the same as the default.
						num_ = Shape.GetBounds().Height * System.Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f;
					}
					// A zero or negative radius falls back to two straight vertical lines, one at
					// each side edge, kept as separate figures.
					if (num_ <= 0f)
					{
						array_[0] = new PointF(OriginalLeft, OriginalTop);
						array_[1] = new PointF(OriginalLeft, Shape.GetBounds().Height + OriginalTop);
						array_[2] = new PointF(Shape.GetBounds().Width + OriginalLeft, OriginalTop);
						array_[3] = new PointF(Shape.GetBounds().Width + OriginalLeft, Shape.GetBounds().Height + OriginalTop);
						graphicsPath_.AddLine(array_[0], array_[1]);
						graphicsPath_.StartFigure();
						graphicsPath_.AddLine(array_[2], array_[3]);
					}
					else
					{
						// Each arc's bounding box is twice the radius; radius 24 gives a 48 by 48
						// box.
						float num = num_ * 2f;
						SizeF size = new SizeF(num, num);
						PointF location = new PointF(OriginalLeft, OriginalTop);
						RectangleF rectangleF_ = new RectangleF(location, size);
						// The box is moved corner to corner clockwise (top-right, bottom-right,
						// bottom-left, top-left), and consecutive arcs in one figure are joined by
						// straight lines, giving a closed rounded rectangle to fill.
						rectangleF_.X = Shape.GetBounds().Width - num + OriginalLeft;
						graphicsPath_.AddArc(rectangleF_, 270f, 90f);
						rectangleF_.Y = Shape.GetBounds().Height - num + OriginalTop;
						graphicsPath_.AddArc(rectangleF_, 0f, 90f);
						rectangleF_.X = OriginalLeft;
						graphicsPath_.AddArc(rectangleF_, 90f, 90f);
						rectangleF_.Y = OriginalTop;
						graphicsPath_.AddArc(rectangleF_, 180f, 90f);
						graphicsPath_.CloseFigure();
					}
					Brush brush_ = CapRenderer.CreatePathBrush(Shape.GetFill(), graphicsPath_);
					Canvas.FillPath(brush_, graphicsPath_);
					graphicsPath_.Dispose();
				}
				if (!Shape.GetLine().IsNone())
				{
					GraphicsPath graphicsPath_2 = new GraphicsPath();
					PointF[] array_2 = new PointF[4];
					float w;
					if (Shape.Geometry == null || Shape.Geometry.AdjustValues.Count <= 0)
					{
						w = Shape.GetBounds().Height * 0.24f;
					}
					else
					{
						w = Shape.GetBounds().Height * System.Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f;
					}
					if (w <= 0f)
					{
						array_2[0] = new PointF(OriginalLeft, OriginalTop);
						array_2[1] = new PointF(OriginalLeft, Shape.GetBounds().Height + OriginalTop);
						array_2[2] = new PointF(Shape.GetBounds().Width + OriginalLeft, OriginalTop);
						array_2[3] = new PointF(Shape.GetBounds().Width + OriginalLeft, Shape.GetBounds().Height + OriginalTop);
						graphicsPath_2.AddLine(array_2[0], array_2[1]);
						graphicsPath_2.StartFigure();
						graphicsPath_2.AddLine(array_2[2], array_2[3]);
					}
					else
					{
						float num3 = w * 2f;
						SizeF size8 = new SizeF(num3, num3);
						PointF location = new PointF(OriginalLeft, OriginalTop);
						RectangleF rectangleF_2 = new RectangleF(location, size8);
						rectangleF_2.X = Shape.GetBounds().Width - num3 + OriginalLeft;
						graphicsPath_2.AddArc(rectangleF_2, 270f, 90f);
						rectangleF_2.Y = Shape.GetBounds().Height - num3 + OriginalTop;
						graphicsPath_2.AddArc(rectangleF_2, 0f, 90f);
						// Unlike the fill, a new figure starts after the two right arcs, so the
						// right pair and the left pair are stroked as separate brackets with no
						// top or bottom edge joining them.
						graphicsPath_2.StartFigure();
						rectangleF_2.X = OriginalLeft;
						graphicsPath_2.AddArc(rectangleF_2, 90f, 90f);
						rectangleF_2.Y = OriginalTop;
						graphicsPath_2.AddArc(rectangleF_2, 180f, 90f);
						graphicsPath_2.StartFigure();
					}
					Canvas.DrawPath(pen_, graphicsPath_2);
					graphicsPath_2.Dispose();
				}
				if (pen_ != null)
				{
					pen_.Dispose();
				}
				// Drawn before the smoothing mode is restored, so the label is also anti-aliased.
				base.DrawLabel();
				Canvas.SetSmoothingMode(smoothingMode_);
			}
		}
