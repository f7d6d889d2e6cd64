/*
 * Places pie slices and draws connector lines from labels to points on the chart. DrawConnector
 * uses GetRegionCode to find where the target lies relative to a label's rectangle. It then builds
 * an elbowed trial route from the midpoint of the facing side and widens it to the pen's stroke.
 * IsPathClear checks that route against every obstacle path, and the line is drawn only if the
 * route is clear and its elbow does not pass the target; diagonal positions try a second side.
 * PlaceWithSpiralSearch moves a slice along its mid-angle with PointOnCircle, steps the offset
 * toward zero until the widened bounds fit the chart, and then applies that offset to the canvas
 * transform.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


internal partial struct PieChartRenderer 
{
	private static void DrawConnector(Canvas context, System.Drawing.RectangleF pieBounds, System.Collections.ArrayList obstacles, DataSeries series, System.Drawing.RectangleF labelBounds, PointF target, float margin)
	{
		PointF center, probeEnd, left, top, right, bottom, elbow;
		int region;
		GraphicsPath probe, path;
		Pen pen;

		// The pie centre decides which way the probe's end is pushed. The probe runs one unit past
		// the target on each axis, away from the centre, while the drawn line stops exactly at the
		// target.
		center = new PointF(pieBounds.X + pieBounds.Width / 2.0f, pieBounds.Y + pieBounds.Height / 2.0f);
		probeEnd = target;

		if (target.X < center.X)
			probeEnd.X -= 1;
		else
			probeEnd.X += 1;

		if (target.Y < center.Y)
			probeEnd.Y -= 1;
		else
			probeEnd.Y += 1;

		// These are the midpoints of the label's four sides; each connector starts from one of
		// them.
		left = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 2f);
		top = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top);
		right = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 2f);
		bottom = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
		// Region 0 means the target lies inside the label's bounds; no case handles it, so nothing
		// is drawn.
		region = GetRegionCode(target, labelBounds);
		// The pen is made from the series and is disposed in the finally block, even if drawing
		// throws.
		pen = LineStyleRenderer.CreatePen(series);

		try
		{
			probe = new GraphicsPath();
			elbow = PointF.Empty;

			switch (region)
			{
				case 1:
				{
					elbow = new PointF(right.X + margin, right.Y);
					probe.AddLine(right, elbow);
					probe.AddLine(elbow, probeEnd);
					// Widen turns the route into the outline of its stroked area, so the overlap
					// test covers the pen's width and not just a zero-width line.
					probe.Widen(pen);

					// The elbow test rejects routes whose horizontal run goes past the target. For
					// example, with right.X 100, margin 10 and target.X 105, the elbow at 110
					// overshoots, so nothing is drawn.
					if (IsPathClear(context, probe, obstacles) && elbow.X <= target.X)
					{
						path = new GraphicsPath();
						path.AddLine(right, elbow);
						path.AddLine(elbow, target);
						context.DrawPath(pen, path);
						path.Dispose();
					}

					break;
				}

				// The target is right of and below the label. The right side is tried first, then
				// the bottom side as a fallback.
				case 2:
				{
					elbow = new PointF(right.X + margin, right.Y);
					probe.AddLine(right, elbow);
					probe.AddLine(elbow, probeEnd);
					probe.Widen(pen);

					if (IsPathClear(context, probe, obstacles) && elbow.X <= target.X)
					{
						path = new GraphicsPath();
						path.AddLine(right, elbow);
						path.AddLine(elbow, target);
						context.DrawPath(pen, path);
						path.Dispose();
					}
					else
					{
						probe = new GraphicsPath();
						elbow = new PointF(bottom.X, bottom.Y + margin);
						probe.AddLine(bottom, elbow);
						probe.AddLine(elbow, probeEnd);
						probe.Widen(pen);

						if (IsPathClear(context, probe, obstacles) && elbow.Y <= target.Y)
						{
							path = new GraphicsPath();
							path.AddLine(bottom, elbow);
							path.AddLine(elbow, target);
							context.DrawPath(pen, path);
							path.Dispose();
						}
					}

					break;
				}

				case 3:
				{
					probe = new GraphicsPath();
					elbow = new PointF(bottom.X, bottom.Y + margin);
					probe.AddLine(bottom, elbow);
					probe.AddLine(elbow, probeEnd);
					probe.Widen(pen);

					if (IsPathClear(context, probe, obstacles) && elbow.Y <= target.Y)
					{
						path = new GraphicsPath();
						path.AddLine(bottom, elbow);
						path.AddLine(elbow, target);
						context.DrawPath(pen, path);
						path.Dispose();
					}

					break;
				}

				// The target is left of and below the label. The left side is tried first, then
				// the bottom side.
				case 4:
				{
					probe = new GraphicsPath();
					elbow = new PointF(left.X - margin, left.Y);
					probe.AddLine(left, elbow);
					probe.AddLine(elbow, probeEnd);
					probe.Widen(pen);

					if (IsPathClear(context, probe, obstacles) && elbow.X >= target.X)
					{
						path = new GraphicsPath();
						path.AddLine(left, elbow);
						path.AddLine(elbow, target);
						context.DrawPath(pen, path);
						path.Dispose();
					}
					else
					{
						probe = new GraphicsPath();
						elbow = new PointF(bottom.X, bottom.Y + margin);
						probe.AddLine(bottom, elbow);
						probe.AddLine(elbow, probeEnd);
						probe.Widen(pen);

						if (IsPathClear(context, probe, obstacles) && elbow.Y <= target.Y)
						{
							path = new GraphicsPath();
							path.AddLine(bottom, elbow);
							path.AddLine(elbow, target);
							context.DrawPath(pen, path);
							path.Dispose();
						}
					}

					break;
				}

				case 5:
				{
					probe = new GraphicsPath();
					elbow = new PointF(left.X - margin, left.Y);
					probe.AddLine(left, elbow);
					probe.AddLine(elbow, probeEnd);
					probe.Widen(pen);

					if (IsPathClear(context, probe, obstacles) && elbow.X >= target.X)
					{
						path = new GraphicsPath();
						path.AddLine(left, elbow);
						path.AddLine(elbow, target);
						context.DrawPath(pen, path);
						path.Dispose();
					}

					break;
				}

				// The target is left of and above the label. The left side is tried first, then
				// the top side.
				case 6:
				{
					probe = new GraphicsPath();
					elbow = new PointF(left.X - margin, left.Y);
					probe.AddLine(left, elbow);
					probe.AddLine(elbow, probeEnd);
					probe.Widen(pen);

					if (IsPathClear(context, probe, obstacles) && elbow.X >= target.X)
					{
						path = new GraphicsPath();
						path.AddLine(left, elbow);
						path.AddLine(elbow, target);
						context.DrawPath(pen, path);
						path.Dispose();
					}
					else
					{
						probe = new GraphicsPath();
						elbow = new PointF(top.X, top.Y - margin);
						probe.AddLine(top, elbow);
						probe.AddLine(elbow, probeEnd);
						probe.Widen(pen);

						if (IsPathClear(context, probe, obstacles) && elbow.Y >= target.Y)
						{
							path = new GraphicsPath();
							path.AddLine(top, elbow);
							path.AddLine(elbow, target);
							context.DrawPath(pen, path);
							path.Dispose();
						}
					}

					break;
				}

				case 7:
				{
					probe = new GraphicsPath();
					elbow = new PointF(top.X, top.Y - margin);
					probe.AddLine(top, elbow);
					probe.AddLine(elbow, probeEnd);
					probe.Widen(pen);

					if (IsPathClear(context, probe, obstacles) && elbow.Y >= target.Y)
					{
						path = new GraphicsPath();
						path.AddLine(top, elbow);
						path.AddLine(elbow, target);
						context.DrawPath(pen, path);
						path.Dispose();
					}

					break;
				}

				// The target is right of and above the label. The right side is tried first, then
				// the top side.
				case 8:
				{
					probe = new GraphicsPath();
					elbow = new PointF(right.X + margin, right.Y);
					probe.AddLine(right, elbow);
					probe.AddLine(elbow, probeEnd);
					probe.Widen(pen);

					if (IsPathClear(context, probe, obstacles) && elbow.X <= target.X)
					{
						path = new GraphicsPath();
						path.AddLine(right, elbow);
						path.AddLine(elbow, target);
						context.DrawPath(pen, path);
						path.Dispose();
					}
					else
					{
						probe = new GraphicsPath();
						elbow = new PointF(top.X, top.Y - margin);
						probe.AddLine(top, elbow);
						probe.AddLine(elbow, probeEnd);
						probe.Widen(pen);

						if (IsPathClear(context, probe, obstacles) && elbow.Y >= target.Y)
						{
							path = new GraphicsPath();
							path.AddLine(top, elbow);
							path.AddLine(elbow, target);
							context.DrawPath(pen, path);
							path.Dispose();
						}
					}

					break;
				}
			}
		}
		finally
		{
			if (pen != null)
			{
				pen.Dispose();
			}
		}
	}

	/// <summary>
	/// Returns false as soon as the probe shares any area with one obstacle, and true for an empty
	/// list. Every element must be a GraphicsPath, or the cast throws.
	/// </summary>
	private static bool IsPathClear(Canvas context, GraphicsPath probe, System.Collections.ArrayList obstacles)
	{
		GraphicsPath obstacle;
		Region overlap;

		for (int i = 0; i < obstacles.Count; i++)
		{
			obstacle = (GraphicsPath)obstacles[i];
			// A new Region is built from the probe for each obstacle, because Intersect changes
			// the region in place.
			overlap = new Region(probe);

			try
			{
				overlap.Intersect(obstacle);

				// Emptiness is measured through the canvas's Graphics, so its current transform
				// applies to the test.
				if (!context.GetGraphics().IsRegionEmpty(overlap))
				{
					return false;
				}
			}
			finally
			{
				// The region is disposed even when the early return is taken.
				overlap.Dispose();
			}
		}

		return true;
	}

	/// <summary>
	/// Strict comparisons mean a point on an edge counts as inside that band. For example, with
	/// bounds (10,10,20,20), the point (40,35) is right of 30 and below 30, so the result is 2.
	/// </summary>
	private static int GetRegionCode(PointF point, RectangleF bounds)
	{
		if (bounds.Right < point.X)
		{
			if (bounds.Bottom < point.Y)
				return 2;
			else if (bounds.Top > point.Y)
				return 8;

			return 1;
		}
		else if (bounds.Left > point.X)
		{
			if (bounds.Bottom < point.Y)
				return 4;
			else if (bounds.Top > point.Y)
				return 6;

			return 5;
		}
		else if (bounds.Bottom < point.Y)
			return 3;
		else if (bounds.Top > point.Y)
			return 7;

		return 0;
	}

	/// <summary>
	/// The angle is in degrees and measured counterclockwise on screen. y is subtracted because
	/// screen y grows downward. For example, with centre (100,100), angle 90 and radius 10, the
	/// result is (100,90).
	/// </summary>
	private static PointF PointOnCircle(double centerX, double centerY, double angle, double radius)
	{
		double radians = angle * Math.PI / 180 % (2 * Math.PI), x = radius * Math.Cos(radians), y = radius * Math.Sin(radians);

		x = centerX + x;
		y = centerY - y;

		return new PointF((float)x, (float)y);
	}

	private static bool ContainsRectangle(RectangleF inner, Rectangle outer)
	{
		// The integer rectangle is converted so that ContainsBounds can compare floats.
		RectangleF outerF = new RectangleF(outer.X, outer.Y, outer.Width, outer.Height);
		return ContainsBounds(inner, outerF);
	}

	private static bool ContainsBounds(RectangleF inner, RectangleF outer)
	{
		// Edges are inclusive, so a rectangle touching the outer border still counts as contained.
		if (inner.Left >= outer.Left
			&& inner.Right <= outer.Right
			&& inner.Top >= outer.Top
			&& inner.Bottom <= outer.Bottom)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Explosion is treated as a percentage of the radius. The loops move it by one toward zero
	/// until the widened slice fits inside the chart rectangle that starts at (0,0), or until the
	/// loop condition stops on reaching zero.
	/// </summary>
	private static void PlaceWithSpiralSearch(DataPoint3 point, RectangleF sliceBounds, double startAngle, double sweepAngle, double endAngle)
	{
		ChartData chart = point.GetChartData();
		Canvas context = chart.GetRenderContext();
		Rectangle chartBounds = new Rectangle(0, 0, chart.GetWidth(), chart.GetHeight());
		RectangleF moved, widened;
		PointF pt;
		float explosion = point.GetExplosion();
		double centerX, centerY, radius, offset;

		centerX = sliceBounds.X + sliceBounds.Width / 2d;
		centerY = sliceBounds.Y + sliceBounds.Height / 2d;
		// Only the width is used for the radius, so the moved rectangle is centred on pt only when
		// the slice bounds are square.
		radius = sliceBounds.Width / 2d;
		// For example, a radius of 50 with explosion 10 gives an offset of 5 along the mid-angle.
		offset = radius * explosion / 100d;
		pt = PointOnCircle(centerX, centerY, endAngle - sweepAngle / 2d, offset);
		moved = new RectangleF((float)(pt.X - radius), (float)(pt.Y - radius), sliceBounds.Width, sliceBounds.Height);
		widened = GetWidenedPieBounds(moved, startAngle, sweepAngle);
		if (explosion > 0)
		{
			while (explosion > 0 && !ContainsRectangle(widened, chartBounds))
			{
				explosion -= 1;
				offset = radius * explosion / 100d;
				pt = PointOnCircle(centerX, centerY, endAngle - sweepAngle / 2d, offset);
				moved = new RectangleF((float)(pt.X - radius), (float)(pt.Y - radius), sliceBounds.Width, sliceBounds.Height);
				widened = GetWidenedPieBounds(moved, startAngle, sweepAngle);
			}
		}
		else
		{
			while (explosion < 0 && !ContainsRectangle(widened, chartBounds))
			{
				explosion += 1;
				offset = radius * explosion / 100d;
				pt = PointOnCircle(centerX, centerY, endAngle - sweepAngle / 2d, offset);
				moved = new RectangleF((float)(pt.X - radius), (float)(pt.Y - radius), sliceBounds.Width, sliceBounds.Height);
				widened = GetWidenedPieBounds(moved, startAngle, sweepAngle);
			}
		}
		// Only the final offset is applied. It is multiplied onto the canvas transform and is not
		// reset here, so all later drawing on the context is shifted by it.
		Matrix transform = new Matrix();
		transform.Translate((float)(pt.X - centerX), (float)(pt.Y - centerY));
		context.MultiplyTransform(transform);
	}
}
