/*
 * Builds a slanted four-sided outline whose horizontal offset comes from the first aefw token, and
 * draws the shape's label inside a box trimmed according to the start cap. CreatePath returns the
 * outline, and RenderContent resets the canvas transform before it lays out and draws the text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape4 : ShapeRenderer4
{
	internal TrapezoidShape4(Canvas canvas, float startX, float startY, Shape shape)
		: base(canvas, startX, startY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float inset = default(float);
		// With no tokens the offset is about a quarter of the width. Otherwise it is width times
		// the token value over 21600, so a value of 10800 on a rect 200 wide gives an offset of
		// 100.
		if (Shape.canvas.aefw.Count <= 0)
		{
			inset = rect.Width * 0.25444445f;
		}
		else
		{
			inset = rect.Width * Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600f;
		}
		PointF[] points = default(PointF[]);
		// A zero or negative offset produces a plain rectangle at rect's own position. The slanted
		// path is instead anchored at StartX and StartY and uses only rect's size.
		if (!(inset <= 0f))
		{
			points = new PointF[4];
			// Levels 1 and 3 shift the top edge right by the offset, and levels 2 and 4 shift the
			// bottom edge right. In both cases each horizontal edge has length width minus offset.
			// Any other level leaves all four points at (0,0).
			switch (Shape.level)
			{
			case 1:
				points[0] = new PointF(inset + StartX, StartY);
				points[1] = new PointF(rect.Width + StartX, StartY);
				points[2] = new PointF(rect.Width - inset + StartX, rect.Height + StartY);
				points[3] = new PointF(StartX, rect.Height + StartY);
				break;
			case 2:
				points[0] = new PointF(StartX, StartY);
				points[1] = new PointF(rect.Width - inset + StartX, StartY);
				points[2] = new PointF(rect.Width + StartX, rect.Height + StartY);
				points[3] = new PointF(inset + StartX, rect.Height + StartY);
				break;
			case 3:
				points[0] = new PointF(inset + StartX, StartY);
				points[1] = new PointF(rect.Width + StartX, StartY);
				points[2] = new PointF(rect.Width - inset + StartX, rect.Height + StartY);
				points[3] = new PointF(StartX, rect.Height + StartY);
				break;
			case 4:
				points[0] = new PointF(StartX, StartY);
				points[1] = new PointF(rect.Width - inset + StartX, StartY);
				points[2] = new PointF(rect.Width + StartX, rect.Height + StartY);
				points[3] = new PointF(inset + StartX, rect.Height + StartY);
				break;
			}
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			graphicsPath.AddLine(points[3], points[0]);
		}
		else
		{
			graphicsPath.AddRectangle(rect);
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void RenderContent()
	{
		// The canvas is reset to the identity transform so the text box is placed in plain canvas
		// coordinates.
		Canvas.ResetTransform();
		RectangleF textBounds = Shape.getBoundsRect();
		if (!Shape.arxi().avic())
		{
			// Shrinks every side by half of avij. For example, 4 takes 2 off each edge, so the
			// width and height each drop by 4.
			textBounds.Inflate((0f - Shape.arxi().avij()) / 2f, (0f - Shape.arxi().avij()) / 2f);
		}
		RectangleF shapeBounds = Shape.getBoundsRect();
		// Measured on the untrimmed bounds. With width 200 and a font scale of 10, caps 7 or 9
		// move the left edge right by 60 and narrow the box by 60. Caps 0 or 8 only narrow it by
		// 60, and other caps leave the width unchanged.
		float quarterWidth = shapeBounds.Width / 4f;
		float fontScale = GraphicsHelper.GetFontScale(Shape.getFont());
		if (Shape.getStartCap() == (ShapeStyleKind)7 || Shape.getStartCap() == (ShapeStyleKind)9)
		{
			textBounds.X += fontScale + quarterWidth;
			textBounds.Width -= fontScale + quarterWidth;
		}
		else if (Shape.getStartCap() == 0 || Shape.getStartCap() == (ShapeStyleKind)8)
		{
			textBounds.Width -= fontScale + quarterWidth;
		}
		// The shadow offsets move the text box without resizing it.
		textBounds.X += (float)Shape.getShadow().GetLeft();
		textBounds.Y += (float)Shape.getShadow().GetTop();
		GraphicsHelper.DrawTextInBounds(Canvas, Shape, textBounds, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
	}
}
