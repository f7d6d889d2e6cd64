/*
 * Holds a line's run, rise and angle, either computed by GeometryUtils from two points or supplied
 * directly.
 */
using System;
using System.Drawing;

internal class LineVector
{
	protected double run;

	protected double angle;

	protected double rise;

	private void Initialize(Point start, Point end)
	{
		GeometryUtils.GetLineSlopeIntercept(start, end, out run, out rise);
		// Math.Atan returns radians between -π/2 and π/2, and here the angle comes from run alone.
		angle = Math.Atan(Run);
	}

	private void Initialize(PointF start, PointF end)
	{
		GeometryUtils.GetLineSlopeIntercept(start, end, out run, out rise);
		angle = Math.Atan(Run);
	}

	public LineVector(Point start, Point end)
	{
		Initialize(start, end);
	}

	public LineVector(PointF start, PointF end)
	{
		Initialize(start, end);
	}

	/// <summary>
	/// Stores the three values as given, without checking that they agree.
	/// </summary>
	public LineVector(double run, double rise, double angle)
	{
		this.run = run;
		this.rise = rise;
		this.angle = angle;
	}

	public double Run
	{
		get
		{
			return run;
		}
	}

	public double Angle
	{
		get
		{
			return angle;
		}
	}

	public double Rise
	{
		get
		{
			return rise;
		}
	}
}
