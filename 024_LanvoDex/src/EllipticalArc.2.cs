using System;
using System.Drawing;

/// <summary>
/// Классы линий рисунков. Наследован для DrawingML-овской эллипсовидной линии.
/// </summary>
internal class EllipticalArc : ActionNode
{
	private FormattedValue _radiusX;
	private FormattedValue _radiusY;
	private NamedDestination _startAngle;
	private NamedDestination _angleExtent;

	/// <summary>
	/// радиус по X 
	/// </summary>
	internal FormattedValue GetRadiusX()
	{
		return _radiusX;
	}
	internal void SetRadiusX(FormattedValue value)
	{
		_radiusX = value;
	}

	/// <summary>
	/// радиус по Y 
	/// </summary>
	internal FormattedValue GetRadiusY()
	{
		return _radiusY;
	}
	internal void SetRadiusY(FormattedValue value)
	{
		_radiusY = value;
	}

	/// <summary>
	/// Начальный угол эллипса/дуги.
	/// </summary>
	internal NamedDestination GetStartAngle()
	{
		return _startAngle;
	}
	internal void SetStartAngle(NamedDestination value)
	{
		_startAngle = value;
	}

	/// <summary>
	/// Конечный угол дуги
	/// </summary>
	internal NamedDestination GetEndAngle()
	{
		return _angleExtent;
	}
	internal void SetEndAngle(NamedDestination value)
	{
		_angleExtent = value;
	}


	public void Draw(IPathPoint context, PdfPath2 path)
	{
		// if we're a straight line 
		if (Math.Abs(this.GetRadiusX().ToDouble(context.GetDirection())) < 1)
		{
			return;
		}
		if (Math.Abs(this.GetRadiusY().ToDouble(context.GetDirection())) < 1)
		{
			return;
		}

		double startAngleRad = this.GetStartAngle().EvaluateAsRounded(context.GetDirection());
		double endAngleRad = this.GetEndAngle().EvaluateAsRounded(context.GetDirection());

		// we need to get our current coordinates so the arc knows where to start from
		PointF current = context.GetCurrentPoint();

		// get our radii in pixels
		double radiusX = context.ToPixels(this.GetRadiusX(), false);
		double radiusY = context.ToPixels(this.GetRadiusY(), true);

		// We can use the following parameterization trick to map an ellipse
		// onto a circle with radius 1.  We then find the angle on this circle
		// corresponding to a specified angle from the ellipse and return the
		// corresponding point.
		double t = Math.Atan2(1 / radiusX * Math.Sin(startAngleRad), 1 / radiusY * Math.Cos(startAngleRad));

		// compute start point and round it
		double startX = Math.Round(current.X - radiusY * Math.Cos(t));
		double startY = Math.Round(current.Y - radiusX * Math.Sin(t));

		// compute the left and top points
		double left = startX - radiusY;
		double top = startY - radiusX;

		// create our rect
		RectangleF bounds = new RectangleF((float)left, (float)top, (float)(radiusY * 2), (float)(radiusX * 2));

		// create our builder
		ArcBezierBuilder arcBuilder = new ArcBezierBuilder(bounds, MathUtil2.ToDegrees(startAngleRad), MathUtil2.ToDegrees(endAngleRad));

		// add it to the path
		path.AddSegments(arcBuilder);

		// set our current point to the end of the arc
		context.SetCurrentPoint(arcBuilder.EndPoint());
	}
}
