/*
 * Turns the shape's groups of path commands into one GraphicsPath per group, then fills and
 * outlines each path in turn. Each group supplies its own coordinate extent, and every command
 * point is scaled from that extent into the shape's bounds rectangle. MoveTo, LineTo, CurveTo and
 * Close commands act on a shared current point, which carries over from item to item. Render needs
 * CreatePaths to return null when there are no groups, and then exits without drawing anything.
 */
using System;

internal class MultiPathShape : ShapeRenderer4
{
	internal MultiPathShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	private System.Drawing.Drawing2D.GraphicsPath[] CreatePaths(System.Drawing.RectangleF bounds)
	{
		// Each group gets its own path, so each array entry holds only that group's figures.
		System.Drawing.Drawing2D.GraphicsPath graphicsPath;
		if (Shape.getGroups() == null)
		{
			return null;
		}
		ItemHolder groups = Shape.getGroups();
		int count = groups.Items().Count;
		System.Drawing.Drawing2D.GraphicsPath[] paths = new System.Drawing.Drawing2D.GraphicsPath[count];
		int coordWidth = 0;
		int coordHeight = 0;
		int x1 = 0;
		int y1 = 0;
		int x2 = 0;
		int y2 = 0;
		int x3 = 0;
		int y3 = 0;
		int lastY = 0;
		int lastX = 0;
		// Bounds are truncated to integers, so every scaled point lands on a whole pixel.
		int left = (int)bounds.X;
		int top = (int)bounds.Y;
		int width = (int)bounds.Width;
		int height = (int)bounds.Height;
		// lastX and lastY are declared outside this loop and are never reset. A group that does
		// not begin with MoveTo therefore continues from the previous group's last point, or from
		// (0,0) for the first group.
		for (int i = 0; i < count; i++)
		{
			graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			// Revision and Timestamp give the group's coordinate width and height; a zero is
			// raised to one so the integer scaling below never divides by zero.
			coordWidth = (int)((ShapeState)groups.Items()[i]).Revision();
			coordHeight = (int)((ShapeState)groups.Items()[i]).Timestamp();
			if (coordWidth == 0)
			{
				coordWidth = 1;
			}
			if (coordHeight == 0)
			{
				coordHeight = 1;
			}
			foreach (ShapeGroupInfo item in ((ShapeState)groups.Items()[i]).Items())
			{
				PathAction action;
				System.Drawing.Point[] points = new System.Drawing.Point[4];
				// Only counts of 1, 2 or 4 copy points; any other count leaves all four entries at
				// (0,0).
				switch (item.Shapes().Count)
				{
				case 1:
				{
					points[0] = (System.Drawing.Point)item.Shapes()[0];
					break;
				}
				case 2:
				{
					points[0] = (System.Drawing.Point)item.Shapes()[0];
					points[1] = (System.Drawing.Point)item.Shapes()[1];
					break;
				}
				case 4:
				{
					points[0] = (System.Drawing.Point)item.Shapes()[0];
					points[1] = (System.Drawing.Point)item.Shapes()[1];
					points[2] = (System.Drawing.Point)item.Shapes()[2];
					points[3] = (System.Drawing.Point)item.Shapes()[3];
					break;
				}
				}
				action = item.Target();
				switch (action)
				{
				// Coordinates scale as value * size / extent + offset in integer arithmetic,
				// multiplying before dividing. For example, X 10800 with coordWidth 21600, width
				// 200 and left 50 gives 10800*200/21600+50 = 150.
				case PathAction.CurveTo:
					x1 = points[1].X * width / coordWidth + left;
					y1 = points[1].Y * height / coordHeight + top;
					x2 = points[2].X * width / coordWidth + left;
					y2 = points[2].Y * height / coordHeight + top;
					x3 = points[3].X * width / coordWidth + left;
					y3 = points[3].Y * height / coordHeight + top;
					// The Bezier starts at the current point, and its end point becomes the new
					// current point.
					graphicsPath.AddBezier(lastX, lastY, x1, y1, x2, y2, x3, y3);
					lastX = x3;
					lastY = y3;
					break;
				default:
					switch (action)
					{
					// LineTo reads its end point from the second entry, not the first.
					case PathAction.LineTo:
						x1 = points[1].X * width / coordWidth + left;
						y1 = points[1].Y * height / coordHeight + top;
						graphicsPath.AddLine(lastX, lastY, x1, y1);
						lastX = x1;
						lastY = y1;
						break;
					case PathAction.Close:
						graphicsPath.CloseFigure();
						break;
					// StartFigure keeps the next segment from joining the previous figure; MoveTo
					// takes its point from the first entry.
					case PathAction.MoveTo:
						graphicsPath.StartFigure();
						lastX = points[0].X * width / coordWidth + left;
						lastY = points[0].Y * height / coordHeight + top;
						break;
					}
					break;
				}
			}
			paths[i] = graphicsPath;
		}
		return paths;
	}

	/// <summary>
	/// Restores the caller's smoothing mode after drawing, including when there are no paths.
	/// </summary>
	internal override void Render()
	{
		// The box comes wholly from the shape's bounds rectangle; StartX and StartY are not used.
		System.Drawing.RectangleF rectangleF = Shape.getBoundsRect();
		float x = rectangleF.X;
		System.Drawing.RectangleF rectangleF2 = Shape.getBoundsRect();
		float y = rectangleF2.Y;
		System.Drawing.RectangleF rectangleF3 = Shape.getBoundsRect();
		float width = rectangleF3.Width;
		System.Drawing.RectangleF rectangleF4 = Shape.getBoundsRect();
		float height = rectangleF4.Height;
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(x, y, width, height);
		System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Pen pen = GraphicsHelper.CreatePen(Shape.getHandleStyle());
		System.Drawing.Drawing2D.GraphicsPath[] paths = CreatePaths(bounds);
		System.Drawing.Brush brush = null;
		if (paths == null)
		{
			pen.Dispose();
			Canvas.SetSmoothingMode(smoothingMode);
			return;
		}
		int count = paths.Length;
		if (count == 0)
		{
			pen.Dispose();
			Canvas.SetSmoothingMode(smoothingMode);
			return;
		}
		for (int i = 0; i < count; i++)
		{
			// Each path gets its own brush, built against that path alone.
			if (!Shape.getSelectionHandler().IsVisible)
			{
				brush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), paths[i]);
				Canvas.FillPath(brush, paths[i]);
				// Hatch and texture fills hand out the fill's shared brush, which stays with the fill.
				if (!(brush is System.Drawing.Drawing2D.HatchBrush) && !(brush is System.Drawing.TextureBrush))
				{
					brush.Dispose();
				}
			}
			if (!Shape.getHandleStyle().IsActive())
			{
				Canvas.DrawPath(pen, paths[i]);
			}
		}
		// Shared content is drawn once, after all fills and outlines, so it lands on top of them.
		base.RenderContent();
		pen.Dispose();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
