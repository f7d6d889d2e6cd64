/*
 * Turns an ellipse's bounding rectangle and two points into an EllipseArc holding the start angle
 * and sweep in degrees. ComputeArc finds the ellipse centre, takes each point's direction from it
 * with Atan2 in radians, and passes both angles to SweepAngle. SweepAngle gets a raw difference
 * from RawSweep for the chosen direction, wraps it with NormalizeAngle only for Shortest, and
 * converts the result to degrees.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class ArcGeometry
{
	/// <summary>
	/// Uses the Shortest direction, so the sweep never exceeds half a turn either way.
	/// </summary>
	public EllipseArc ComputeArc(RectangleF bounds, PointF start, PointF end)
	{
		return this.ComputeArc(bounds, start, end, PsArcRotationDirection.Shortest);
	}

	public EllipseArc ComputeArc(RectangleF bounds, PointF start, PointF end, PsArcRotationDirection direction)
	{
		// The radii are half the rectangle's width and height, so the centre is the rectangle's
		// midpoint.
		SizeF sizeF = new SizeF(bounds.Width / 2f, bounds.Height / 2f);
		PointF center = new PointF(bounds.X + sizeF.Width, bounds.Y + sizeF.Height);
		double num = Math.Atan2((double)(start.Y - center.Y), (double)(start.X - center.X));
		double num2 = Math.Atan2((double)(end.Y - center.Y), (double)(end.X - center.X));
		double num3 = this.SweepAngle(num, num2, direction);
		// The start angle is converted only after SweepAngle has used it, because SweepAngle works
		// in radians.
		num = MathUtil.RadiansToDegrees(num);
		return new EllipseArc(bounds, num, num3);
	}

	private double SweepAngle(double startAngle, double endAngle, PsArcRotationDirection direction)
	{
		double num = this.RawSweep(startAngle, endAngle, direction);
		// Equal start and end angles give a full 360-degree ellipse rather than an empty arc.
		if (num == 0.0)
		{
			return 360.0;
		}
		if (direction == PsArcRotationDirection.Shortest)
		{
			num = this.NormalizeAngle(num);
		}
		return MathUtil.RadiansToDegrees(num);
	}

	/// <summary>
	/// Each Atan2 angle lies in [-π, π], so a Shortest raw difference lies in [-2π, 2π] and one
	/// wrap brings it into [-π, π]: a raw 3π/2 becomes -π/2.
	/// </summary>
	private double NormalizeAngle(double angle)
	{
		if (angle > 3.1415926535897931)
		{
			angle -= 6.2831853071795862;
		}
		else if (angle < -3.1415926535897931)
		{
			angle += 6.2831853071795862;
		}
		return angle;
	}

	private double RawSweep(double startAngle, double endAngle, PsArcRotationDirection direction)
	{
		switch (direction)
		{
		case PsArcRotationDirection.Clockwise:
			// Clockwise sweeps come out in [0, 2π): start 0 and end -π/2 becomes end 3π/2, a sweep
			// of 270 degrees.
			if (endAngle < startAngle)
			{
				endAngle += 6.2831853071795862;
			}
			return endAngle - startAngle;
		case PsArcRotationDirection.Counterclockwise:
			// Counterclockwise sweeps come out negative: start 0 and end π/2 makes start 2π, a
			// sweep of -3π/2, or -270 degrees.
			if (endAngle > startAngle)
			{
				startAngle += 6.2831853071795862;
			}
			return endAngle - startAngle;
		default:
			return endAngle - startAngle;
		}
	}
}
