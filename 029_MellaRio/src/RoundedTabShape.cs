/*
 * Draws a band shape as five separate pieces: part 0 is the central band, parts 1 and 2 are the
 * left and right end pieces, and parts 3 and 4 are the small curl pieces between them. Render
 * builds each piece with CreateTabPath and gets a fill brush for each path, using the scaled
 * helper with 0.8 for the curls. It fills only when the selection handler is not visible and
 * outlines only when the handle style is inactive, then disposes the paths and pen before
 * rendering the content.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class RoundedTabShape : ShapeRenderer4
{
	/// <summary>
	/// Half the width of the central band: Shape.getWidth() / 3 scaled by a fraction of 21600. Each
	/// CreateTabPath call overwrites it.
	/// </summary>
	private float halfBandWidth;
	/// <summary>
	/// Vertical size of the band strips: a fraction of 21600 of Shape.getHeight(). Each
	/// CreateTabPath call overwrites it, so the pieces can be built in any order.
	/// </summary>
	private float bandOffset;
	internal RoundedTabShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}
	internal override void Render()
	{
		float x = Shape.getX();
		float y = Shape.getY();
		float width = Shape.getWidth();
		float height = Shape.getHeight();
		Pen pen = GraphicsHelper.CreatePen(Shape.getHandleStyle());
		GraphicsPath graphicsPath = this.CreateTabPath(x, y, width, height, 0);
		Brush brush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), graphicsPath);
		GraphicsPath graphicsPath2 = this.CreateTabPath(x, y, width, height, 1);
		Brush brush2 = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), graphicsPath2);
		GraphicsPath graphicsPath3 = this.CreateTabPath(x, y, width, height, 2);
		Brush brush3 = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), graphicsPath3);
		GraphicsPath graphicsPath4 = this.CreateTabPath(x, y, width, height, 3);
		Brush brush4 = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), graphicsPath4, 0.8f, 0f);
		GraphicsPath graphicsPath5 = this.CreateTabPath(x, y, width, height, 4);
		Brush brush5 = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), graphicsPath5, 0.8f, 0f);
		// Fill and outline are chosen independently, so a shape can get either, both or neither.
		if (!Shape.getSelectionHandler().IsVisible)
		{
			Canvas.FillPath(brush, graphicsPath);
			Canvas.FillPath(brush2, graphicsPath2);
			Canvas.FillPath(brush3, graphicsPath3);
			Canvas.FillPath(brush4, graphicsPath4);
			Canvas.FillPath(brush5, graphicsPath5);
		}
		if (!Shape.getHandleStyle().IsActive())
		{
			Canvas.DrawPath(pen, graphicsPath);
			Canvas.DrawPath(pen, graphicsPath2);
			Canvas.DrawPath(pen, graphicsPath3);
			Canvas.DrawPath(pen, graphicsPath4);
			Canvas.DrawPath(pen, graphicsPath5);
		}
		pen.Dispose();
		graphicsPath.Dispose();
		graphicsPath2.Dispose();
		graphicsPath3.Dispose();
		graphicsPath4.Dispose();
		graphicsPath5.Dispose();
		base.RenderContent();
	}
	internal GraphicsPath CreateTabPath(float x, float y, float width, float height, int part)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		int count = Shape.canvas.Adjustments.Count;
		// Two tokens set both sizes. One token sets only the size its code names (327 for the
		// offset, 328 for the half width) and the other size takes its default. With no tokens,
		// both sizes take their defaults. The sizes come from the shape's own dimensions, not from
		// the width and height arguments.
		if (count == 2)
		{
			this.bandOffset = Shape.getHeight() * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
			this.halfBandWidth = Shape.getWidth() / 3f * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
		}
		else if (count == 1)
		{
			PathToken token = (PathToken)Shape.canvas.Adjustments[0];
			if (token.Code == 327)
			{
				this.bandOffset = Shape.getHeight() * Convert.ToSingle(token.Value) / 21600f;
			}
			else
			{
				this.bandOffset = Shape.getHeight() * 5452f / 21600f;
			}
			if (token.Code == 328)
			{
				this.halfBandWidth = Shape.getWidth() / 3f * Convert.ToSingle(token.Value) / 21600f;
			}
			else
			{
				this.halfBandWidth = Shape.getWidth() / 3f * 18753f / 21600f;
			}
		}
		else
		{
			this.bandOffset = Shape.getHeight() * 5452f / 21600f;
			this.halfBandWidth = Shape.getWidth() / 3f * 18753f / 21600f;
		}

		// Example with the defaults, width 300 and height 100 matching the shape: halfBandWidth is
		// about 86.8, inset about 63.2, bandOffset and bandHeight about 25.2, bandTop about 74.8,
		// arcWidth 16.65 and arcHeight about 12.6.
		float inset = width / 2f - this.halfBandWidth;
		float bandTop = height - this.bandOffset;
		float bandHeight = height - bandTop;
		float arcWidth = 0.0555f * width;
		float arcHeight = bandHeight / 2f;

		// Part 0 has two figures. The first is the rounded lower edge across bandTop. The second
		// runs up the right side, across the rounded top edge and down the left side, between the
		// insets.
		if (part == 0)
		{
			graphicsPath.AddArc(x + inset, y + bandTop, arcWidth, arcHeight, 180f, 90f);
			graphicsPath.AddLine(x + inset + 0.0277f * width, y + bandTop, x + width - 0.0277f * width - inset, y + bandTop);
			graphicsPath.AddArc(x + width - arcWidth - inset, y + bandTop, arcWidth, arcHeight, -90f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + width - inset, y + height - 3f * bandHeight / 4f, x + width - inset, y + bandHeight / 4f);
			graphicsPath.AddArc(x + width - arcWidth - inset, y, arcWidth, arcHeight, 0f, -90f);
			graphicsPath.AddLine(x + width - inset - 0.0277f * width, y, x + inset + 0.0277f * width, y);
			graphicsPath.AddArc(x + inset, y, arcWidth, arcHeight, 270f, -90f);
			graphicsPath.AddLine(x + inset, y + bandHeight / 4f, x + inset, y + height - 3f * bandHeight / 4f);
		}
		else if (part == 1)
		{
			// Part 1 is the closed left end piece, running from the left edge to the inset with a
			// notch point at 0.125 of the width. Part 2 mirrors it on the right with the notch at
			// 0.875.
			graphicsPath.AddLine(x, y + bandHeight, x + inset, y + bandHeight);
			graphicsPath.AddLine(x + inset, y + bandHeight, x + inset, y + height - 3f * bandHeight / 4f);
			graphicsPath.AddArc(x + inset, y + bandTop, arcWidth, arcHeight, 180f, -90f);
			graphicsPath.AddLine(x + inset + 0.0277f * width, y + height - bandHeight / 2f, x + inset + 0.1f * width, y + height - bandHeight / 2f);
			graphicsPath.AddArc(x + inset + 0.0722f * width, y + bandTop + arcHeight, arcWidth, arcHeight, 270f, 180f);
			graphicsPath.AddLine(x, y + height, x + 0.125f * width, y + bandHeight + bandTop / 2f);
			graphicsPath.AddLine(x + 0.125f * width, y + bandHeight + bandTop / 2f, x, y + bandHeight);
			graphicsPath.CloseFigure();
		}
		else if (part == 2)
		{
			graphicsPath.AddLine(x + width, y + bandHeight, x + width - inset, y + bandHeight);
			graphicsPath.AddLine(x + width - inset, y + bandHeight, x + width - inset, y + height - 3f * bandHeight / 4f);
			graphicsPath.AddArc(x + width - arcWidth - inset, y + bandTop, arcWidth, arcHeight, 0f, 90f);
			graphicsPath.AddArc(x + width - inset - 0.1277f * width, y + bandTop + arcHeight, arcWidth, arcHeight, 270f, -180f);
			graphicsPath.AddLine(x + width, y + height, x + 0.875f * width, y + bandHeight + bandTop / 2f);
			graphicsPath.AddLine(x + 0.875f * width, y + bandHeight + bandTop / 2f, x + width, y + bandHeight);
			graphicsPath.CloseFigure();
		}
		else if (part == 3)
		{
			// Parts 3 and 4 are open figures, mirrored left and right. Each has two arcs forming
			// the curl plus a separate vertical and horizontal line.
			graphicsPath.AddArc(x + inset, y + bandTop, arcWidth, arcHeight, 270f, -180f);
			graphicsPath.AddArc(x + inset + 0.0722f * width, y + bandTop + arcHeight, arcWidth, arcHeight, 270f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + inset + 0.1277f * width, y + height - bandHeight / 4f, x + inset + 0.1277f * width, y + bandTop);
			graphicsPath.AddLine(x + inset + 0.1277f * width, y + bandTop, x + inset + 0.0277f * width, y + bandTop);
		}
		else
		{
			graphicsPath.AddArc(x + width - arcWidth - inset, y + bandTop, arcWidth, arcHeight, 270f, 180f);
			graphicsPath.AddArc(x + width - inset - 0.1277f * width, y + bandTop + arcHeight, arcWidth, arcHeight, 270f, -90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + width - inset - 0.1277f * width, y + height - bandHeight / 4f, x + width - inset - 0.1277f * width, y + bandTop);
			graphicsPath.AddLine(x + width - inset - 0.1277f * width, y + bandTop, x + width - inset - 0.0277f * width, y + bandTop);
		}
		return graphicsPath;
	}
}
