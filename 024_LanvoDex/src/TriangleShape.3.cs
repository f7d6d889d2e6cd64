/*
 * Stores three window points and draws them as one curve segment that starts at the context's
 * current point. It then leaves the current point on the third point, so the next segment joins
 * on.
 */
using System.Drawing;

internal class TriangleShape : AxisPath
{
	private WindowPoint _p1;

	private WindowPoint _p2;

	private WindowPoint _p3;

	internal TriangleShape(WindowPoint[] points)
	{
		// Null entries become new default points, while a short array leaves the later points
		// unset.
		if (points.Length > 0)
		{
			First = points[0] != null ? points[0] : new WindowPoint();
		}
		if (points.Length > 1)
		{
			Second = points[1] != null ? points[1] : new WindowPoint();
		}
		if (points.Length > 2)
		{
			Third = points[2] != null ? points[2] : new WindowPoint();
		}
	}

	internal WindowPoint First
	{
		get
		{
			return _p1;
		}
		set
		{
			_p1 = value;
		}
	}

	internal WindowPoint Second
	{
		get
		{
			return _p2;
		}
		set
		{
			_p2 = value;
		}
	}

	internal WindowPoint Third
	{
		get
		{
			return _p3;
		}
		set
		{
			_p3 = value;
		}
	}

	public void Draw(ProgramContext context, BezierElement output)
	{
		PointF point = context.ConvertWindowPointToPage(First);
		PointF point2 = context.ConvertWindowPointToPage(Second);
		PointF point3 = context.ConvertWindowPointToPage(Third);
		CurveSegment curveSegment = new CurveSegment(context.CurrentPoint, point, point2, point3);
		output.Add(curveSegment);
		context.CurrentPoint = point3;
	}
}
