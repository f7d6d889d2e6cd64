/*
 * Appends an elliptical arc to a path figure, starting at the context's current location. The
 * value from FirstPoint gives the vertical radius and SecondPoint the horizontal radius, while the
 * RadiusX and RadiusY values hold the start and sweep angles in radians. WriteTable finds the
 * ellipse centre from the start angle, adds the arc, and then moves the current location to the
 * arc's end.
 */
using System;
using System.Drawing;

internal class ArcShape : ITableWriter
{
	internal NamedAction FirstPoint()
	{
		return this.firstPoint;
	}

	internal void FirstPoint(NamedAction value)
	{
		this.firstPoint = value;
	}

	internal NamedAction SecondPoint()
	{
		return this.secondPoint;
	}

	internal void SecondPoint(NamedAction value)
	{
		this.secondPoint = value;
	}

	internal MeasureValue RadiusX()
	{
		return this.radiusX;
	}

	internal void RadiusX(MeasureValue value)
	{
		this.radiusX = value;
	}

	internal MeasureValue RadiusY()
	{
		return this.radiusY;
	}

	internal void RadiusY(MeasureValue value)
	{
		this.radiusY = value;
	}

	public void WriteTable(IShapeNode context, PathFigure2 figure)
	{
		// A radius that measures below 1 in magnitude adds no arc and leaves the current location
		// where it was.
		if (Math.Abs(this.FirstPoint().Measure(context.Style())) < 1.0)
		{
			return;
		}
		if (Math.Abs(this.SecondPoint().Measure(context.Style())) < 1.0)
		{
			return;
		}
		double startAngle = this.RadiusX().EvaluateRounded(context.Style());
		double sweepAngle = this.RadiusY().EvaluateRounded(context.Style());
		PointF location = context.Location();
		double height = context.Measure(this.FirstPoint(), false);
		double width = context.Measure(this.SecondPoint(), true);
		// This turns the polar start angle into the ellipse's parametric angle, so that the
		// current location lies on the ellipse at that angle.
		double angle = Math.Atan2(1.0 / height * Math.Sin(startAngle), 1.0 / width * Math.Cos(startAngle));
		// The centre is the current point minus the parametric offset. For example, a start angle
		// of 0 gives an angle of 0 and a centre at (x - width, y).
		double centerX = Math.Round(location.X - width * Math.Cos(angle));
		double centerY = Math.Round(location.Y - height * Math.Sin(angle));
		double left = centerX - width;
		double top = centerY - height;
		RectangleF bounds = new RectangleF((float)left, (float)top, (float)(width * 2.0), (float)(height * 2.0));
		EllipseArc arc = new EllipseArc(bounds, MathUtil.RadiansToDegrees(startAngle), MathUtil.RadiansToDegrees(sweepAngle));
		figure.AddSegments(arc);
		context.SetLocation(arc.EndPoint());
	}

	private NamedAction firstPoint;

	private NamedAction secondPoint;

	private MeasureValue radiusX;

	private MeasureValue radiusY;
}
