/*
 * Draws one segment from the context's current point using two stored arguments, then moves the
 * current point to the second one so the next node continues from there.
 */
using System.Drawing;

/// <summary>
/// Прямая линия рисунка.
/// </summary>
internal class LineConnector : ActionNode
{
	private ActionArgument _start;
	private ActionArgument _end;

	internal LineConnector(ActionArgument[] points)
	{
		// Null entries become default arguments, but a missing entry leaves its field null.
		if (points.Length > 0)
		{
			SetStartShape(points[0] ?? new ActionArgument());
		}
		if (points.Length > 1)
		{
			SetEndShape(points[1] ?? new ActionArgument());
		}
	}

	/// <summary>
	/// Начало линии.
	/// </summary>
	internal ActionArgument GetStartShape()
	{
		return _start;
	}

	internal void SetStartShape(ActionArgument value)
	{
		_start = value;
	}

	/// <summary>
	/// Конец линии.
	/// </summary>
	internal ActionArgument GetEndShape()
	{
		return _end;
	}

	internal void SetEndShape(ActionArgument value)
	{
		_end = value;
	}

	public void Draw(IPathPoint context, PdfPath2 path)
	{
		PointF start = context.ToPoint(GetStartShape());
		PointF end = context.ToPoint(GetEndShape());

		// The segment is built from the current point and the start and end arguments, each
		// resolved to coordinates by the context.
		var builder = new BezierSegment(context.GetCurrentPoint(), start, end);
		path.Add3(builder);

		// Update current point
		context.SetCurrentPoint(end);
	}
}
