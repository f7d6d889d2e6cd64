/*
 * Stores three path points. When drawn, it appends a Bezier segment that starts at the context's
 * current point and runs through them. It then moves the current point to the third point, so the
 * next segment continues from the curve's end.
 */
#region Imports

using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles;

#endregion

internal class PointPath2 : ActionNode
{
	#region Constructors

	/// <summary>
	/// Reads at most three entries and replaces null entries with a new ActionArgument. Points
	/// beyond the array's length stay null, and extra entries are ignored.
	/// </summary>
	internal PointPath2(ActionArgument[] manualLayouts) : base()
	{
		if (manualLayouts.Length > 0)
			FirstPoint = manualLayouts[0] ?? new ActionArgument();

		if (manualLayouts.Length > 1)
			SecondPoint = manualLayouts[1] ?? new ActionArgument();

		if (manualLayouts.Length > 2)
			ThirdPoint = manualLayouts[2] ?? new ActionArgument();
	}

	#endregion

	#region Methods and Properties

	ActionArgument firstPoint;
	internal ActionArgument FirstPoint
	{
		get { return firstPoint; }
		set { firstPoint = value;}
	}

	ActionArgument secondPoint;
	internal ActionArgument SecondPoint
	{
		get { return secondPoint; }
		set { secondPoint = value; }
	}

	ActionArgument thirdPoint;
	internal ActionArgument ThirdPoint
	{
		get { return thirdPoint; }
		set { thirdPoint = value; }
	}

	public void Draw(IPathPoint context, PdfPath2 primitive)
	{
		PointF p = context.ToPoint(FirstPoint);
		PointF dp = context.ToPoint(SecondPoint);
		PointF tp = context.ToPoint(ThirdPoint);

		BezierSegment path = new BezierSegment(context.GetCurrentPoint(), p, dp, tp);
		primitive.Add3(path);

		context.SetCurrentPoint(tp);
	}

	#endregion
}
