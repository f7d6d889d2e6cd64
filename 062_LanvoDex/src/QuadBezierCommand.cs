/*
 * Adds a quadratic Bézier segment that starts at the context's current location. HeadEnd gives the
 * control point and TailEnd the end point, both resolved through the context, and afterwards the
 * current location moves to the end point.
 */
using System.Drawing;

internal class QuadBezierCommand : ITableWriter
{
	internal QuadBezierCommand(GuidePoint[] points)
	{
		// A null entry is replaced with a new GuidePoint. A missing entry leaves that end null.
		if (points.Length > 0)
		{
			if (points[0] != null)
			{
				GuidePoint head = points[0];
				this.HeadEnd(head);
			}
			else
			{
				this.HeadEnd(new GuidePoint());
			}
		}
		if (points.Length > 1)
		{
			if (points[1] != null)
			{
				GuidePoint tail = points[1];
				this.TailEnd(tail);
			}
			else
			{
				this.TailEnd(new GuidePoint());
			}
		}
	}

	internal GuidePoint HeadEnd()
	{
		return this.headEnd;
	}

	internal void HeadEnd(GuidePoint value)
	{
		this.headEnd = value;
	}

	internal GuidePoint TailEnd()
	{
		return this.tailEnd;
	}

	internal void TailEnd(GuidePoint value)
	{
		this.tailEnd = value;
	}

	public void WriteTable(ShapeContext context, PathFigure2 figure)
	{
		PointF control = context.Hit(this.HeadEnd());
		PointF end = context.Hit(this.TailEnd());
		((ContentGroup)figure).Add3(new QuadBezierSegment(context.Location(), control, end));
		// Moving the location makes the next command start where this curve ends.
		context.SetLocation(end);
	}

	private GuidePoint headEnd;

	private GuidePoint tailEnd;
}
