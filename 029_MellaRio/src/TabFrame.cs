/*
 * Draws a ribbon shape inside a shape's content box as five GDI+ paths: a central band, two end
 * pieces and two curls where the band folds. Render creates every path through BuildPath and fills
 * and strokes them in the same order. It then disposes them and hands over to the base content
 * rendering. BuildPath takes the band height and half width from up to two adjustment values on
 * the shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TabFrame : ShapeRenderer3
{
	private float bandHalfWidth;

	private float bandHeight;

	/// <summary>
	/// A hidden shape gets rotation 0 and any other shape gets 180.
	/// </summary>
	internal TabFrame(Canvas context, float offsetX, float offsetY, LayoutItem shape)
		: base(context, offsetX, offsetY, shape)
	{
		if (Shape.IsHidden())
		{
			Shape.SetRotation(0);
		}
		else
		{
			Shape.SetRotation(180);
		}
	}

	/// <summary>
	/// The brush is built against the whole content rectangle, so one fill spans all five parts.
	/// </summary>
	internal override void Render()
	{
		float x = Shape.OffsetX();
		float y = Shape.OffsetY();
		float width = Shape.ContentWidth();
		float height = Shape.ContentHeight();
		RectangleF rectangleF = new RectangleF(x, y, width, height);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		Brush brush = GeometryHelper3.mxo(Shape.LayoutHandler(), graphicsPath);
		Pen pen = GeometryHelper3.mxo(Shape.PaddingCalc());
		GraphicsPath bandPath = BuildPath(x, y, width, height, 0);
		GraphicsPath leftEndPath = BuildPath(x, y, width, height, 1);
		GraphicsPath rightEndPath = BuildPath(x, y, width, height, 2);
		GraphicsPath leftCurlPath = BuildPath(x, y, width, height, 3);
		GraphicsPath rightCurlPath = BuildPath(x, y, width, height, 4);
		// Filling is skipped when the fill settings' abqf check returns true, and stroking below
		// when the line settings' aiey check does. Each setting is checked on its own.
		if (!Shape.LayoutHandler().abqf())
		{
			Target.FillPath(brush, bandPath);
			Target.FillPath(brush, leftEndPath);
			Target.FillPath(brush, rightEndPath);
			Target.FillPath(brush, leftCurlPath);
			Target.FillPath(brush, rightCurlPath);
		}
		if (!Shape.PaddingCalc().aiey())
		{
			Target.DrawPath(pen, bandPath);
			Target.DrawPath(pen, leftEndPath);
			Target.DrawPath(pen, rightEndPath);
			Target.DrawPath(pen, leftCurlPath);
			Target.DrawPath(pen, rightCurlPath);
		}
		graphicsPath.Dispose();
		// Texture and hatch brushes are left undisposed; any other brush is disposed here.
		if (!(brush is TextureBrush) && !(brush is HatchBrush))
		{
			brush.Dispose();
		}
		pen.Dispose();
		bandPath.Dispose();
		leftEndPath.Dispose();
		rightEndPath.Dispose();
		leftCurlPath.Dispose();
		rightCurlPath.Dispose();
		base.RenderContent();
	}

	/// <summary>
	/// Part 0 is the band, 1 and 2 are the left and right ends, and 3 is the left curl. Any other
	/// value draws the right curl. Each call also rewrites bandHeight and bandHalfWidth.
	/// </summary>
	public GraphicsPath BuildPath(float x, float y, float width, float height, int part)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// Adjustments are in units of 1/100000: the first scales the content height and the second
		// half the content width. Defaults are 16667 and 50000.
		if (Shape.placement == null || Shape.placement.kqt.Count <= 0)
		{
			bandHeight = Shape.ContentHeight() * 16667f / 100000f;
			bandHalfWidth = Shape.ContentWidth() / 2f * 50000f / 100000f;
		}
		else
		{
			bandHeight = Shape.ContentHeight() * Convert.ToSingle(Shape.placement.kqt[0]) / 100000f;
			bandHalfWidth = Shape.ContentWidth() / 2f * (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : 50000f) / 100000f;
		}
		// For a 600 by 300 box with the defaults: bandHeight is 50.0, bandHalfWidth is 150, inset
		// is 150 and bandTop is 250. depth always equals bandHeight, here 50.
		float inset = width / 2f - bandHalfWidth;
		float bandTop = height - bandHeight;
		float depth = height - bandTop;
		if (part == 0)
		{
			// Rounded corners are arcs with a width of 0.0555 of the box width and a height of
			// depth / 2. Their half width of 0.0277 sets where the straight edges begin.
			graphicsPath.AddArc(x + inset, y + bandTop, 0.0555f * width, depth / 2f, 180f, 90f);
			graphicsPath.AddLine(x + inset + 0.0277f * width, y + bandTop, x + width - 0.0277f * width - inset, y + bandTop);
			graphicsPath.AddArc(x + width - 0.0555f * width - inset, y + bandTop, 0.0555f * width, depth / 2f, -90f, 90f);
			// The second figure outlines the band from its right side up to the top edge at y and
			// back down its left side.
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + width - inset, y + height - 3f * depth / 4f, x + width - inset, y + depth / 4f);
			graphicsPath.AddArc(x + width - 0.0555f * width - inset, y, 0.0555f * width, depth / 2f, 0f, -90f);
			graphicsPath.AddLine(x + width - inset - 0.0277f * width, y, x + inset + 0.0277f * width, y);
			graphicsPath.AddArc(x + inset, y, 0.0555f * width, depth / 2f, 270f, -90f);
			graphicsPath.AddLine(x + inset, y + depth / 4f, x + inset, y + height - 3f * depth / 4f);
		}
		else if (part == 1)
		{
			// Runs from the box's left edge to the inset, below y + depth, with a notch whose
			// point lies at 0.125 of the width.
			graphicsPath.AddLine(x, y + depth, x + inset, y + depth);
			graphicsPath.AddLine(x + inset, y + depth, x + inset, y + height - 3f * depth / 4f);
			graphicsPath.AddArc(x + inset, y + bandTop, 0.0555f * width, depth / 2f, 180f, -90f);
			graphicsPath.AddLine(x + inset + 0.0277f * width, y + height - depth / 2f, x + inset + 0.1f * width, y + height - depth / 2f);
			graphicsPath.AddArc(x + inset + 0.0722f * width, y + bandTop + depth / 2f, 0.0555f * width, depth / 2f, 270f, 180f);
			graphicsPath.AddLine(x, y + height, x + 0.125f * width, y + depth + bandTop / 2f);
			graphicsPath.AddLine(x + 0.125f * width, y + depth + bandTop / 2f, x, y + depth);
			graphicsPath.CloseFigure();
		}
		else if (part == 2)
		{
			// Mirrors part 1 on the right, with the notch point at 0.875 of the width.
			graphicsPath.AddLine(x + width, y + depth, x + width - inset, y + depth);
			graphicsPath.AddLine(x + width - inset, y + depth, x + width - inset, y + height - 3f * depth / 4f);
			graphicsPath.AddArc(x + width - 0.0555f * width - inset, y + bandTop, 0.0555f * width, depth / 2f, 0f, 90f);
			graphicsPath.AddArc(x + width - inset - 0.1277f * width, y + bandTop + depth / 2f, 0.0555f * width, depth / 2f, 270f, -180f);
			graphicsPath.AddLine(x + width, y + height, x + 0.875f * width, y + depth + bandTop / 2f);
			graphicsPath.AddLine(x + 0.875f * width, y + depth + bandTop / 2f, x + width, y + depth);
			graphicsPath.CloseFigure();
		}
		else if (part == 3)
		{
			// Left fold: two arcs, then a separate open figure for the inner edge at inset +
			// 0.1277 of the width. The figures are not closed.
			graphicsPath.AddArc(x + inset, y + bandTop, 0.0555f * width, depth / 2f, 270f, -180f);
			graphicsPath.AddArc(x + inset + 0.0722f * width, y + bandTop + depth / 2f, 0.0555f * width, depth / 2f, 270f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + inset + 0.1277f * width, y + height - depth / 4f, x + inset + 0.1277f * width, y + bandTop);
			graphicsPath.AddLine(x + inset + 0.1277f * width, y + bandTop, x + inset + 0.0277f * width, y + bandTop);
		}
		else
		{
			// Mirror of part 3 on the right side, measured back from width - inset.
			graphicsPath.AddArc(x + width - 0.0555f * width - inset, y + bandTop, 0.0555f * width, depth / 2f, 270f, 180f);
			graphicsPath.AddArc(x + width - inset - 0.1277f * width, y + bandTop + depth / 2f, 0.0555f * width, depth / 2f, 270f, -90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + width - inset - 0.1277f * width, y + height - depth / 4f, x + width - inset - 0.1277f * width, y + bandTop);
			graphicsPath.AddLine(x + width - inset - 0.1277f * width, y + bandTop, x + width - inset - 0.0277f * width, y + bandTop);
		}
		return graphicsPath;
	}
}
