/*
 * Draws a freeform shape by replaying its stored drawing commands into GDI+ paths. CreatePaths
 * walks the shape's item list and scales each command's integer points from that collection's own
 * extent into the target rectangle. From those points it adds lines, Bézier curves, figure starts
 * and closes, and arcs, and the pen position carries across commands and collections. DrawShape
 * takes that rectangle from the shape and fills and strokes each returned path with anti-aliasing.
 * It then draws the label and restores the previous smoothing mode.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathRenderer : ShapeRenderer7
{
	internal PathRenderer(Canvas canvas, float originalLeft, float originalTop, ShapeStyle5 shape) : base(canvas, originalLeft, originalTop, shape)
	{
	}

	private GraphicsPath[] CreatePaths(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		if (Shape.aoru() == null)
		{
			return null;
		}
		ItemList list = Shape.aoru();
		int count = list.GetItems().Count;
		GraphicsPath[] array = new GraphicsPath[count];
		int extentX = 0;
		int extentY = 0;
		int currentX = 0;
		int currentY = 0;
		int x1 = 0;
		int y1 = 0;
		int x2 = 0;
		int y2 = 0;
		int x3 = 0;
		int y3 = 0;
		int left = (int)bounds.X;
		int top = (int)bounds.Y;
		int width = (int)bounds.Width;
		int height = (int)bounds.Height;
		for (int index = 0; index < count; index++)
		{
			ItemCollection8 collection = (ItemCollection8)list.GetItems()[index];
			extentX = (int)collection.EndOffset;
			extentY = (int)collection.StartOffset;
			// A zero extent is raised to 1 so that the scaling divisions below can run.
			if (extentX <= 0)
			{
				extentX++;
			}
			if (extentY <= 0)
			{
				extentY++;
			}
			foreach (StateHolder item in collection.Items)
			{
				// Any point slot a command does not supply stays at (0,0), and all four stay there
				// when a command has none or more than four points.
				Point[] points = new Point[4];
				int pointCount = item.Items.Count;
				if (pointCount >= 1 && pointCount <= 4)
				{
					for (int k = 0; k < pointCount; k++)
					{
						points[k] = (Point)item.Items[k];
					}
				}
				switch (item.Style)
				{
				case 0:
					// For example, point X 50 in an extent of 100, with width 200 and left 10,
					// gives 50 * 200 / 100 + 10 = 110, and the integer division truncates.
					x1 = points[1].X * width / extentX + left;
					y1 = points[1].Y * height / extentY + top;
					// The line starts at the pen position, which is (0,0) until a figure-start
					// command sets it.
					graphicsPath.AddLine(currentX, currentY, x1, y1);
					currentX = x1;
					currentY = y1;
					break;
				case (PathCommand)1:
					x1 = points[1].X * width / extentX + left;
					y1 = points[1].Y * height / extentY + top;
					x2 = points[2].X * width / extentX + left;
					y2 = points[2].Y * height / extentY + top;
					x3 = points[3].X * width / extentX + left;
					y3 = points[3].Y * height / extentY + top;
					// Points 1 and 2 are the control points and point 3 is the end, which becomes
					// the new pen position.
					graphicsPath.AddBezier(currentX, currentY, x1, y1, x2, y2, x3, y3);
					currentX = x3;
					currentY = y3;
					break;
				case (PathCommand)2:
					graphicsPath.StartFigure();
					currentX = points[0].X * width / extentX + left;
					currentY = points[0].Y * height / extentY + top;
					break;
				case (PathCommand)3:
					graphicsPath.CloseFigure();
					break;
				case (PathCommand)5:
					// Arcs ignore the pen and point 0. The arc box is anchored at the bounds'
					// corner, its size is twice the scaled point 1, and the scaled coordinates of
					// point 2 are passed as the start and sweep angles.
					currentX = left;
					currentY = top;
					x1 = points[1].X * width / extentX;
					y1 = points[1].Y * height / extentY;
					x2 = points[2].X * width / extentX;
					y2 = points[2].Y * height / extentY;
					graphicsPath.AddArc(currentX, currentY, x1 * 2, y1 * 2, (float)x2, (float)y2);
					break;
				}
			}
			array[index] = graphicsPath;
		}
		return array;
	}

	internal override void DrawShape()
	{
		RectangleF size = Shape.aosi();
		float x = size.X;
		RectangleF size2 = Shape.aosi();
		float y = size2.Y;
		RectangleF size3 = Shape.aosi();
		float width = size3.Width;
		RectangleF size4 = Shape.aosi();
		RectangleF rectangle = new RectangleF(x, y, width, size4.Height);
		SmoothingMode previousMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangle);
		// The brush is created against the bounding rectangle path, not against the drawn paths.
		Brush brush = CapRenderer.CreatePathBrush(Shape.aosj(), graphicsPath);
		Pen pen = CapRenderer.CreatePen(Shape.aosk());
		GraphicsPath[] array = this.CreatePaths(rectangle);
		if (array == null)
		{
			return;
		}
		int count = array.Length;
		if (count == 0)
		{
			return;
		}
		for (int index = 0; index < count; index++)
		{
			// The fill and the stroke are each skipped when their own style check returns true.
			if (!Shape.aosj().absu())
			{
				Canvas.FillPath(brush, array[index]);
			}
			if (!Shape.aosk().aihl())
			{
				Canvas.DrawPath(pen, array[index]);
			}
		}
		base.DrawLabel();
		Canvas.SetSmoothingMode(previousMode);
	}
}
