/*
 * Builds a six-point chevron outline inside a bounding rectangle and draws the element's label.
 * The depth of the tip and notch comes from the first adjustment value as a fraction of 21600, or
 * from a fixed default fraction. Directions 1 and 2 point the tip right, directions 3 and 4 point
 * it left, and any other direction returns an empty path. RenderShape narrows or shifts the label
 * rectangle depending on the alignment before handing it to the label painter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChevronShape3 : ElementRenderer
{
	internal ChevronShape3(Canvas obj, float left, float top, DiagramShape effList)
		: base(obj, left, top, effList)
	{
	}

	internal override GraphicsPath BuildPath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float indent = 0f;
		if (element.Geometry.Adjustments.Count > 0)
		{
			// The adjustment gives the share of the width kept as body, and the rest becomes the
			// indent; e.g. a value of 16200 with width 100 gives 100 - 100 * 0.75 = 25.
			indent = width - width * (Convert.ToSingle(((ShapeProperty)element.Geometry.Adjustments[0]).Value()) / 21600f);
		}
		else
		{
			// With no adjustment, a width of 100 gives an indent of about 26.56.
			indent = width - width * 0.7343981f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[6];
		int direction = element.Direction;
		// Only directions 1 to 4 add points, so any other value returns the path with no figure.
		switch (direction)
		{
			case 1:
			case 2:
			{
				array[0] = new PointF(x, y);
				array[1] = new PointF(x + width - indent, y);
				array[2] = new PointF(x + width, y + height / 2f);
				array[3] = new PointF(x + width - indent, y + height);
				array[4] = new PointF(x, y + height);
				array[5] = new PointF(x + indent, y + height / 2f);
				graphicsPath.AddPolygon(array);
				break;
			}
			case 3:
			case 4:
			{
				array[0] = new PointF(x + width, y);
				array[1] = new PointF(x + indent, y);
				array[2] = new PointF(x, y + height / 2f);
				array[3] = new PointF(x + indent, y + height);
				array[4] = new PointF(x + width, y + height);
				array[5] = new PointF(x + width - indent, y + height / 2f);
				// This is the mirror of the right-pointing outline, added as six consecutive
				// segments with the last one returning to the first point.
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddLine(array[2], array[3]);
				graphicsPath.AddLine(array[3], array[4]);
				graphicsPath.AddLine(array[4], array[5]);
				graphicsPath.AddLine(array[5], array[0]);
				break;
			}
		}
		return graphicsPath;
	}

	internal override void RenderShape()
	{
		RectangleF rc = element.Bounds();
		if (!element.Spacing().HasLabel())
		{
			// Each side moves in by half the line width, so the rectangle shrinks by one full line
			// width on each axis.
			rc.Inflate(-(element.Spacing().LineWidth() / 2f), -(element.Spacing().LineWidth() / 2f));
		}
		RectangleF rectangleF = element.Bounds();
		float labelOffset = rectangleF.Width / 3f;
		float fontScale = ChartPainter3.GetFontScale(element.Font());
		// Circle and triangle alignments move the left edge right while keeping the width, none
		// and square trim the width from the right, and other alignments leave the rectangle
		// unchanged.
		if (element.Alignment() == ShapeKind2.circle || element.Alignment() == ShapeKind2.triangle)
		{
			rc.X += fontScale + labelOffset;
		}
		else if (element.Alignment() == ShapeKind2.none || element.Alignment() == ShapeKind2.square)
		{
			rc.Width -= fontScale + labelOffset;
		}
		ChartPainter3.DrawAxisLabel(canvas, element, rc, element.Text(), element.Weight(), element.Font(), element.Color(), element.Alignment(), element.Anchor());
	}
}
