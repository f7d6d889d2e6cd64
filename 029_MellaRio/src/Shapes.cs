/*
 * Provides renderers on ShapeRenderer4. Three of them return an outline path for a bounding
 * rectangle through CreatePath, and ShapePainter draws a filled ellipse with a cross directly in
 * Render. ScrollPathShape and ArrowPathShape choose one of two mirrored outlines by Shape.level,
 * and ArrowPathShape sizes its head and shaft from the tokens in Shape.canvas.adjustments.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollPathShape : ShapeRenderer4
{
	internal ScrollPathShape(Canvas canvas, float originX, float originY, Shape shape)
		: base(canvas, originX, originY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath path = new GraphicsPath();
		// Levels 1 and 2 give a convex left end and a concave right end, and levels 3 and 4 mirror
		// this. Each end is half an ellipse 0.3 of the width wide and the full height tall. Any
		// other level returns an empty path.
		switch (Shape.level)
		{
			case 1:
			case 2:
				path.AddArc(x, y, 0.3f * width, height, 90f, 180f);
				path.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
				path.AddArc(x + 0.85f * width, y, 0.3f * width, height, 270f, -180f);
				path.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
				break;
			case 3:
			case 4:
				path.AddLine(x, y, x + 0.15f * width, y);
				path.AddArc(x + bounds.Width * 0.7f, y, 0.3f * width, height, 270f, 180f);
				path.AddLine(x + 0.85f * width, y + height, x, y + height);
				path.AddArc(x - 0.15f * width, y, 0.3f * width, height, 90f, -180f);
				break;
		}
		return path;
	}
}

internal class ShapePainter : ShapeRenderer4
{
	internal ShapePainter(Canvas canvas, float originX, float originY, Shape shape)
		: base(canvas, originX, originY, shape)
	{
	}

	internal override void Render()
	{
		// Antialiasing covers the whole drawing, RenderContent included; the old mode is restored
		// at the end.
		SmoothingMode oldMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = GraphicsHelper.CreatePen(Shape.getHandleStyle());
		RectangleF bounds = new RectangleF(OriginX, OriginY, Shape.getWidth(), Shape.getHeight());

		// The fill runs only while the selection handler is not visible. Its brush is built for
		// the ellipse path.
		if (!Shape.getSelectionHandler().IsVisible)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(bounds);
			Brush brush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), path);
			Canvas.FillEllipse(brush, bounds);
			// Texture and hatch brushes are left undisposed, and every other brush is disposed
			// after the fill.
			if (!(brush is TextureBrush) && !(brush is HatchBrush))
			{
				brush.Dispose();
			}
			path.Dispose();
		}

		// Unless the handle style is active, the outline is drawn with a horizontal and a vertical
		// diameter joining opposite midpoints.
		if (!Shape.getHandleStyle().IsActive())
		{
			PointF[] points = new PointF[4];
			points[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
			points[1] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
			points[2] = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
			points[3] = new PointF(bounds.X + bounds.Width / 2f, bounds.Bottom);
			Canvas.DrawEllipse(pen, bounds);
			Canvas.DrawLine(pen, points[0], points[2]);
			Canvas.DrawLine(pen, points[1], points[3]);
		}

		base.RenderContent();
		Canvas.SetSmoothingMode(oldMode);
		pen.Dispose();
	}
}

internal class EllipsePathShape : ShapeRenderer4
{
	internal EllipsePathShape(Canvas canvas, float originX, float originY, Shape shape)
		: base(canvas, originX, originY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddEllipse(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		return path;
	}
}

internal class ArrowPathShape : ShapeRenderer4
{
	internal ArrowPathShape(Canvas canvas, float originX, float originY, Shape shape)
		: base(canvas, originX, originY, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftHeight;
		float headLength;

		// With two tokens, headLength = width × (21600 − v0) / 21600 and shaftHeight = height ×
		// (10800 − v1) / 10800. For example, v0 = 16200 and v1 = 5400 give a head a quarter of the
		// width and a shaft half the height.
		if (Shape.canvas.adjustments.Count == 2)
		{
			headLength = width * (Convert.ToSingle(21600 - ((PathToken)Shape.canvas.adjustments[0]).Value) / 21600f);
			shaftHeight = height * Convert.ToSingle(10800 - ((PathToken)Shape.canvas.adjustments[1]).Value) / 10800f;
		}
		else if (Shape.canvas.adjustments.Count == 1)
		{
			// A single token sets the head length when its Code is 327 and the shaft height
			// otherwise. The other dimension keeps its default.
			if (((PathToken)Shape.canvas.adjustments[0]).Code == 327)
			{
				headLength = width * (Convert.ToSingle(21600 - ((PathToken)Shape.canvas.adjustments[0]).Value) / 21600f);
				shaftHeight = height * 0.46666667f;
			}
			else
			{
				headLength = width * 0.23333333f;
				shaftHeight = height * Convert.ToSingle(10800 - ((PathToken)Shape.canvas.adjustments[0]).Value) / 10800f;
			}
		}
		else
		{
			headLength = width * 0.23333333f;
			shaftHeight = height * 0.46666667f;
		}

		GraphicsPath path = new GraphicsPath();
		// margin is the gap above and below the shaft. notch reduces to shaftHeight / height ×
		// headLength, so height 100, shaft 50 and head 30 give margin 25 and notch 15, which is
		// how far inward the tail's middle point sits.
		float margin = (height - shaftHeight) / 2f;
		float notch = shaftHeight / 2f / (margin + shaftHeight / 2f) * headLength;
		PointF[] points = new PointF[8];
		// Levels 1 and 2 point the head right, to x + width, and levels 3 and 4 mirror it to the
		// left. The eight points run in order around the shaft, the head and the notched tail.
		switch (Shape.level)
		{
			case 1:
			case 2:
				points[0] = new PointF(x, y + margin);
				points[1] = new PointF(x + width - headLength, y + margin);
				points[2] = new PointF(x + width - headLength, y);
				points[3] = new PointF(x + width, y + height / 2f);
				points[4] = new PointF(x + width - headLength, y + height);
				points[5] = new PointF(x + width - headLength, y + height - margin);
				points[6] = new PointF(x, y + height - margin);
				points[7] = new PointF(x + notch, y + margin + shaftHeight / 2f);
				break;
			case 3:
			case 4:
				points[0] = new PointF(x + width, y + margin);
				points[1] = new PointF(x + headLength, y + margin);
				points[2] = new PointF(x + headLength, y);
				points[3] = new PointF(x, y + height / 2f);
				points[4] = new PointF(x + headLength, y + height);
				points[5] = new PointF(x + headLength, y + height - margin);
				points[6] = new PointF(x + width, y + height - margin);
				points[7] = new PointF(x + width - notch, y + margin + shaftHeight / 2f);
				break;
		}
		path.AddPolygon(points);
		return path;
	}
}
