/*
 * Draws a rectangle with one corner cut off on a diagonal, a small fold triangle over the cut, and
 * then the shape's content via the base class. The cut length is the first placement value divided
 * by 100000, or 0.17 without one, times the shorter side; Direction 1 to 4 picks the corner. Both
 * polygons are filled with one brush and stroked with one pen under anti-aliasing, and the earlier
 * smoothing mode returns at the end.
 */
using System;
using System.Drawing.Drawing2D;

internal class BevelShapeRenderer : ShapeRenderer3
{
	internal BevelShapeRenderer(Canvas context, float x, float y, LayoutItem item) : base(context, x, y, item)
	{
	}
	
	internal override void Render()
	{
		float x = StartX, y = StartY;
		
		// Width and height come from OffsetBounds, while the position comes from StartX and
		// StartY.
		System.Drawing.RectangleF widthBounds = Shape.OffsetBounds();
		float width = widthBounds.Width;
		
		System.Drawing.RectangleF heightBounds = Shape.OffsetBounds();
		float height = heightBounds.Height;
		
		float ratio = 0;
		
		if (Shape.placement == null)
			ratio = .17f;
		else if (Shape.placement.Values.Count > 0)
			ratio = System.Convert.ToSingle(Shape.placement.Values[0]) / 100000f;
		else
			ratio = .17f;
		
		System.Drawing.RectangleF area = new System.Drawing.RectangleF(x, y, width, height);
		System.Drawing.Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
		
		// Example: a placement value of 25000 gives ratio 0.25, so a 200 by 100 area gets size 25.
		float size = ratio * (width > height ? height : width);
		
		SmoothingMode previousMode = Target.SmoothingMode();
		Target.SetSmoothingMode(SmoothingMode.AntiAlias);
		
		System.Drawing.PointF[] outline = new System.Drawing.PointF[5], fold = new System.Drawing.PointF[3];
		System.Drawing.PointF first, second, third, fourth, fifth, inner;
		
		int corner = Shape.Direction;
		switch (corner)
		{
		// Bottom-right cut: with size 25 on 200 by 100 it runs from (x+200, y+75) to (x+175,
		// y+100), and the fold's inner point is (x+180, y+80). Cases 2, 3 and 4 cut top-right,
		// top-left and bottom-left the same way.
		case 1:
			first = new System.Drawing.PointF(x, y);
			second = new System.Drawing.PointF(x + width, y);
			third = new System.Drawing.PointF(x + width, y + height - size);
			fourth = new System.Drawing.PointF(x + width - size, y + height);
			fifth = new System.Drawing.PointF(x, y + height);
			inner = new System.Drawing.PointF(x + width - .8f * size, y + height - .8f * size);
			outline[0] = first;
			outline[1] = second;
			outline[2] = third;
			outline[3] = fourth;
			outline[4] = fifth;
			
			fold[0] = third;
			fold[1] = fourth;
			fold[2] = inner;
			break;
		case 2:
			first = new System.Drawing.PointF(x, y);
			second = new System.Drawing.PointF(x + width - size, y);
			third = new System.Drawing.PointF(x + width, y + size);
			fourth = new System.Drawing.PointF(x + width, y + height);
			fifth = new System.Drawing.PointF(x, y + height);
			inner = new System.Drawing.PointF(x + width - .8f * size, y + .8f * size);
			outline[0] = first;
			outline[1] = second;
			outline[2] = third;
			outline[3] = fourth;
			outline[4] = fifth;
			
			fold[0] = second;
			fold[1] = third;
			fold[2] = inner;
			break;
		case 3:
			first = new System.Drawing.PointF(x + size, y);
			second = new System.Drawing.PointF(x + width, y);
			third = new System.Drawing.PointF(x + width, y + height);
			fourth = new System.Drawing.PointF(x, y + height);
			fifth = new System.Drawing.PointF(x, y + size);
			inner = new System.Drawing.PointF(x + .8f * size, y + .8f * size);
			outline[0] = first;
			outline[1] = second;
			outline[2] = third;
			outline[3] = fourth;
			outline[4] = fifth;
			
			fold[0] = first;
			fold[1] = fifth;
			fold[2] = inner;
			break;
		case 4:
			first = new System.Drawing.PointF(x, y);
			second = new System.Drawing.PointF(x + width, y);
			third = new System.Drawing.PointF(x + width, y + height);
			fourth = new System.Drawing.PointF(x + size, y + height);
			fifth = new System.Drawing.PointF(x, y + height - size);
			inner = new System.Drawing.PointF(x + .8f * size, y + height - .8f * size);
			outline[0] = first;
			outline[1] = second;
			outline[2] = third;
			outline[3] = fourth;
			outline[4] = fifth;
			
			fold[0] = fourth;
			fold[1] = fifth;
			fold[2] = inner;
			break;
		}
		
		if (!Shape.LayoutHandler().IsEmpty())
		{
			// The brush spans the full uncut rectangle, so a gradient lines up across the outline
			// and the fold.
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddRectangle(area);
			System.Drawing.Brush brush = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), path);
			Target.FillPolygon(brush, outline);
			Target.FillPolygon(brush, fold);
			if (!(brush is System.Drawing.TextureBrush) && !(brush is HatchBrush))
			{
				brush.Dispose();
			}
			path.Dispose();
		}
		
		if (!Shape.PaddingCalc().IsEmpty())
		{
			Target.DrawPolygon(pen, outline);
			Target.DrawPolygon(pen, fold);
		}
		
		if (pen != null)
			pen.Dispose();
		
		// Content draws with anti-aliasing still on; the old mode is restored only after it.
		base.RenderContent();
		Target.SetSmoothingMode(previousMode);
	}
}
