/*
 * Draws a brace-shaped figure: a vertical spine at the horizontal centre whose ends curve out to
 * one side edge and whose middle bulges out to the other side. The flip value chooses which way it
 * faces. DrawShape sizes the end and middle curves from the shape's adjustment values, fills the
 * region between the brace and its closing side, and strokes only the brace's own arcs and lines.
 * It then draws the label. Anti-aliasing is on for all drawing, and the previous smoothing mode is
 * restored last.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollShapeRenderer : ShapeRenderer7
{
	internal ScrollShapeRenderer(Canvas canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
	}

	internal override void DrawShape()
	{
		float left = Left;
		float top = Top;
		float width = Shape.GetBounds().Width;
		float height = Shape.GetBounds().Height;
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// The brush is built from a rectangle path covering the whole shape, not from the brace
		// path that is later filled.
		RectangleF rect = new RectangleF(Left, Top, width, height);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rect);
		Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), graphicsPath);
		Pen pen = CapRenderer.CreatePen(Shape.GetLine());
		float radius = 0f;
		float middle = 0f;
		// radius is half the height of each quarter-ellipse curve, and middle is the distance from
		// the top to the bulge. The first adjustment is divided by about 210000, so a height of
		// 210 with adjustment 10000 gives a radius near 10. A second adjustment of 50000 puts the
		// bulge at half the height.
		if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
		{
			radius = height * System.Convert.ToSingle(Shape.Adjustments.Values[0]) / 209999.98f;
			middle = Shape.Adjustments.Values.Count > 1 ? height * System.Convert.ToSingle(Shape.Adjustments.Values[1]) / 100000f : 3f * height / 6f;
		}
		else
		{
			// With no adjustments the radius is one thirty-fifth of the height and the bulge sits
			// at mid-height.
			radius = height / 35f;
			middle = 3f * height / 6f;
		}
		// Flip values 1 and 2 send the ends to the right edge and the bulge to the left edge; 3
		// and 4 mirror this. Any other value skips both fill and outline, so only the label is
		// drawn.
		switch (Shape.Flip)
		{
		case 1:
		case 2:
			if (!Shape.GetFill().IsNoFill())
			{
				GraphicsPath graphicsPath3 = new GraphicsPath();
				// Each arc lies on an ellipse that is width wide and 2*radius tall. Offsetting its
				// box by width/2 centres it on the left or right edge, so each arc sweeps between
				// the spine and that edge. This path starts at the top-right corner, runs down the
				// spine, out to the left edge at the bulge and back, and ends at the bottom-right
				// corner.
				graphicsPath3.AddArc(left + width / 2f, top, width, 2f * radius, 270f, -90f);
				graphicsPath3.AddLine(left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
				graphicsPath3.AddArc(left - width / 2f, top + middle - 2f * radius, width, 2f * radius, 0f, 90f);
				graphicsPath3.AddArc(left - width / 2f, top + middle, width, 2f * radius, 270f, 90f);
				graphicsPath3.AddLine(left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
				graphicsPath3.AddArc(left + width / 2f, top + height - 2f * radius, width, 2f * radius, 180f, -90f);
				// CloseFigure adds the straight right side, which bounds the filled region
				// together with the brace.
				graphicsPath3.CloseFigure();
				Canvas.FillPath(brush, graphicsPath3);
			}
			if (!Shape.GetLine().IsNoLine())
			{
				// The same arcs and spine lines are stroked one by one, so the closing side used
				// for the fill is never outlined.
				Canvas.DrawArc(pen, left + width / 2f, top, width, 2f * radius, 270f, -90f);
				Canvas.DrawArc(pen, left - width / 2f, top + middle - 2f * radius, width, 2f * radius, 0f, 90f);
				Canvas.DrawArc(pen, left - width / 2f, top + middle, width, 2f * radius, 270f, 90f);
				Canvas.DrawArc(pen, left + width / 2f, top + height - 2f * radius, width, 2f * radius, 180f, -90f);
				Canvas.DrawLine(pen, left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
				Canvas.DrawLine(pen, left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
			}
			break;
		case 3:
		case 4:
			if (!Shape.GetFill().IsNoFill())
			{
				GraphicsPath graphicsPath2 = new GraphicsPath();
				// This mirrors the branch above: the ends sweep to the left edge, the bulge
				// reaches the right edge, and the closing side runs down the left.
				graphicsPath2.AddArc(left - width / 2f, top, width, 2f * radius, 270f, 90f);
				graphicsPath2.AddLine(left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
				graphicsPath2.AddArc(left + width / 2f, top + middle - 2f * radius, width, 2f * radius, 180f, -90f);
				graphicsPath2.AddArc(left + width / 2f, top + middle, width, 2f * radius, 270f, -90f);
				graphicsPath2.AddLine(left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
				graphicsPath2.AddArc(left - width / 2f, top + height - 2f * radius, width, 2f * radius, 0f, 90f);
				graphicsPath2.CloseFigure();
				Canvas.FillPath(brush, graphicsPath2);
			}
			if (!Shape.GetLine().IsNoLine())
			{
				Canvas.DrawArc(pen, left - width / 2f, top, width, 2f * radius, 270f, 90f);
				Canvas.DrawArc(pen, left + width / 2f, top + middle - 2f * radius, width, 2f * radius, 180f, -90f);
				Canvas.DrawArc(pen, left + width / 2f, top + middle, width, 2f * radius, 270f, -90f);
				Canvas.DrawArc(pen, left - width / 2f, top + height - 2f * radius, width, 2f * radius, 0f, 90f);
				Canvas.DrawLine(pen, left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
				Canvas.DrawLine(pen, left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
			}
			break;
		}
		// The label is drawn while anti-aliasing is still set, before the saved mode is put back.
		base.DrawLabel();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
