/*
 * Builds a GraphicsPath from four given points, then fills and outlines it on a Canvas according
 * to a ShapeElement's settings. It also tests whether a point lies inside, by counting edge
 * crossings and applying the even-odd rule. Every instance clones one shared static point-type
 * table. Dispose releases the path, while the finalizer only marks the instance disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BezierPathShape : IDisposable
{
	GraphicsPath path = new GraphicsPath();
	bool disposed;
	static byte[] pointTypes;
	public static readonly BezierPathShape Empty;

	protected BezierPathShape()
	{
	}

	public BezierPathShape(PointF start, PointF control1, PointF control2, PointF end, bool closeFigure)
	{
		// Cloned so that setting the close flag below cannot change the shared static table that
		// later instances copy.
		byte[] array = (byte[])pointTypes.Clone();
		if (closeFigure)
		{
			array[3] |= 128;
		}
		PointF[] points = new PointF[4] { start, control1, control2, end };
		path = new GraphicsPath(points, array);
	}

	~BezierPathShape()
	{
		Dispose(disposing: false);
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				path.Dispose();
			}
			disposed = true;
		}
	}

	public void Draw(Canvas canvas, Pen pen, Brush brush, ShapeElement shape)
	{
		// A gradient fill replaces the caller's brush with one sized to the path's bounds.
		if (shape != null && shape.PageSetup().HasGradient())
		{
			brush = BrushFactory3.CreateBrush(shape.PageSetup(), GraphicsUtilities.GetPathBounds(path), 0.5f);
		}
		// The shape argument may be null here, which the gradient check
		// above tolerates.
		if (shape != null && shape.PageSetup().FillType() != 0)
		{
			canvas.FillPath(brush, path);
		}
		if (shape != null && shape.CommandQueue().IsVisible())
		{
			canvas.DrawPath(pen, path);
		}
	}

	public bool Contains(PointF point)
	{
		if (path.PointCount == 0 || path.PathPoints.Length == 0)
		{
			return false;
		}
		return Contains(point, path.PathPoints);
	}

	public static bool Contains(PointF point, PointF[] polygon)
	{
		// Counts the polygon edges crossed by a ray from the point, and an odd count means inside.
		// The polygon must be non-empty, because the closing edge reads polygon[0].
		int crossings = 0;
		for (int i = 1; i < polygon.Length; i++)
		{
			if (CrossesRay(point, polygon[i], polygon[i - 1]))
			{
				crossings++;
			}
		}
		if (CrossesRay(point, polygon[polygon.Length - 1], polygon[0]))
		{
			crossings++;
		}
		return crossings % 2 != 0;
	}

	static bool CrossesRay(PointF point, PointF end, PointF start)
	{
		float x = start.X;
		float y = start.Y;
		float x2 = end.X;
		float y2 = end.Y;
		if (x < point.X && !(x2 >= point.X))
		{
			return false;
		}
		if (!(x < point.X) && (!(x >= point.X) || !(x2 < point.X)))
		{
			return false;
		}
		// Both ends lie on opposite sides of point.X here, so x differs from x2 and the division
		// is finite. For example, start (0,0), end (10,10) and point (5,2) give 5 > 2, so the edge
		// counts as crossed.
		float num = (y - y2) / (x - x2) * (point.X - x2) + y2;
		return num > point.Y;
	}

	static BezierPathShape()
	{
		Empty = new BezierPathShape();
		pointTypes = new byte[4] { 0, 1, 1, 129 };
	}
}
