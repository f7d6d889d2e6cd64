/*
 * Builds a rectangle outline whose corners are rounded by up to two radii, read from
 * Shape.aorn.ktl as fractions of the shorter side. CreateBasePath turns the values into radii and
 * arc boxes. Shape.aora then decides which diagonal pair of corners gets which radius. One of
 * three helpers appends arcs and lines to the path, and CreateBasePath closes it. GraphicsPath
 * joins each added segment to the end of the one before it, so the helpers add them in clockwise
 * order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRadiusPathShape : ShapeRenderer7
{
	internal RoundedRadiusPathShape(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		float firstRadius;
		float secondRadius;
		GraphicsPath path = new GraphicsPath();
		float size = Math.Min(bounds.Width, bounds.Height);

		if (Shape.aorn == null || Shape.aorn.ktl.Count <= 0)
		{
			firstRadius = size * 0.16f;
			secondRadius = 0f;
		}
		else
		{
			firstRadius = size * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
			// A list with only one value keeps the default zero second radius.
			secondRadius = Shape.aorn.ktl.Count > 1 ? size * Convert.ToSingle(Shape.aorn.ktl[1]) / 100000f : 0f;
		}

		// The path falls back to a plain rectangle only when no corner would be rounded.
		if (firstRadius <= 0f && secondRadius == 0f)
		{
			path.AddRectangle(bounds);
			path.CloseFigure();
			return path;
		}

		// Both arc boxes start at the top-left corner and are twice their radius wide. The helpers
		// move their own copies, because RectangleF is a struct passed by value.
		RectangleF firstArc = new RectangleF(bounds.Location, new SizeF(firstRadius * 2f, firstRadius * 2f));
		RectangleF secondArc = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));

		// With both radii, values 1 and 3 put the first radius on the top-left and bottom-right
		// corners and the second radius on the other two; values 2 and 4 swap them.
		if (firstRadius != 0f && secondRadius != 0f)
		{
			switch (Shape.aora)
			{
			case 1:
			case 3:
				AddFourArcs(path, bounds, firstArc, firstRadius, secondArc, secondRadius);
				break;
			case 2:
			case 4:
				AddFourArcs(path, bounds, secondArc, secondRadius, firstArc, firstRadius);
				break;
			}
		}
		else if (firstRadius != 0f)
		{
			switch (Shape.aora)
			{
			case 1:
			case 3:
				AddDiagonalRoundedCorners(path, bounds, firstArc, firstRadius);
				break;
			case 2:
			case 4:
				AddAntiDiagonalRoundedCorners(path, bounds, firstArc, firstRadius);
				break;
			}
		}
		else if (secondRadius != 0f)
		{
			switch (Shape.aora)
			{
			case 1:
			case 3:
				AddAntiDiagonalRoundedCorners(path, bounds, secondArc, secondRadius);
				break;
			case 2:
			case 4:
				AddDiagonalRoundedCorners(path, bounds, secondArc, secondRadius);
				break;
			}
		}

		path.CloseFigure();
		return path;
	}

	/// <summary>
	/// Example: for bounds 0,0,100,60 and radiusA 15, arcA is 30 by 30 and sits at 0,0, then at
	/// 70,30.
	/// </summary>
	private static void AddFourArcs(GraphicsPath path, RectangleF bounds, RectangleF arcA, float radiusA, RectangleF arcB, float radiusB)
	{
		path.AddArc(arcA, 180f, 90f);
		arcB.X = bounds.Right - radiusB * 2f;
		path.AddArc(arcB, 270f, 90f);
		arcA.X = bounds.Right - radiusA * 2f;
		arcA.Y = bounds.Bottom - radiusA * 2f;
		path.AddArc(arcA, 0f, 90f);
		arcB.X = bounds.Left;
		arcB.Y = bounds.Bottom - radiusB * 2f;
		path.AddArc(arcB, 90f, 90f);
	}

	/// <summary>
	/// The other two corners stay square, and CloseFigure joins the last point back to the first
	/// arc.
	/// </summary>
	private static void AddDiagonalRoundedCorners(GraphicsPath path, RectangleF bounds, RectangleF arc, float radius)
	{
		PointF[] points = new PointF[6];
		points[0] = new PointF(radius + bounds.X, bounds.Y);
		points[1] = new PointF(bounds.Right, bounds.Y);
		points[2] = new PointF(bounds.Right, bounds.Bottom - radius);
		points[3] = new PointF(bounds.Right - radius, bounds.Bottom);
		points[4] = new PointF(bounds.X, bounds.Bottom);
		points[5] = new PointF(bounds.X, radius + bounds.Y);
		path.AddArc(arc, 180f, 90f);
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		arc.X = bounds.Right - radius * 2f;
		arc.Y = bounds.Bottom - radius * 2f;
		path.AddArc(arc, 0f, 90f);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[5]);
	}

	/// <summary>
	/// Starts at the square top-left corner; the top-right arc keeps the top edge's Y.
	/// </summary>
	private static void AddAntiDiagonalRoundedCorners(GraphicsPath path, RectangleF bounds, RectangleF arc, float radius)
	{
		PointF[] points = new PointF[6];
		points[0] = new PointF(bounds.X, bounds.Y);
		points[1] = new PointF(bounds.Right - radius, bounds.Y);
		points[2] = new PointF(bounds.Right, radius + bounds.Y);
		points[3] = new PointF(bounds.Right, bounds.Bottom);
		points[4] = new PointF(radius + bounds.X, bounds.Bottom);
		points[5] = new PointF(bounds.X, bounds.Bottom - radius);
		path.AddLine(points[0], points[1]);
		arc.X = bounds.Right - radius * 2f;
		path.AddArc(arc, 270f, 90f);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		arc.X = bounds.Left;
		arc.Y = bounds.Bottom - radius * 2f;
		path.AddArc(arc, 90f, 90f);
		path.AddLine(points[5], points[0]);
	}
}
