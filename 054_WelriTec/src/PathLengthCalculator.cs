/*
 * Sums a path's length by visiting its pieces: each polyline adds spr㾆.ᜁ over consecutive point
 * pairs, and each curve adds ArrayListHelper.smethod_7 over its four values. The gap from the
 * previous piece's last point to the next piece's first point is counted too.
 */
using System.Drawing;

internal class PathLengthCalculator : spr䟒
{
	public PathLengthCalculator()
	{
	}
	internal static float Measure(spr䟟 path)
	{
		PathLengthCalculator calculator = new PathLengthCalculator();
		return calculator.Compute(path);
	}
	private float Compute(spr䟟 path)
	{
		totalLength = 0f;
		hasLastPoint = false;
		path.ᜃ(this);
		return totalLength;
	}
	public override void VisitPolyline(spr䟡 lineString)
	{
		// Empty polylines add nothing and keep the previous last point.
		if (lineString.ᜁ().Count == 0)
		{
			return;
		}
		if (hasLastPoint)
		{
			totalLength += spr㾆.ᜁ(lastPoint, (PointF)lineString.ᜁ()[0]);
		}
		for (int i = 0; i < lineString.ᜁ().Count - 1; i++)
		{
			totalLength += spr㾆.ᜁ((PointF)lineString.ᜁ()[i], (PointF)lineString.ᜁ()[i + 1]);
		}
		lastPoint = (PointF)lineString.ᜁ()[lineString.ᜁ().Count - 1];
		hasLastPoint = true;
		base.VisitPolyline(lineString);
	}

	public override void VisitCurve(spr䟊 lineSegment)
	{
		if (hasLastPoint)
		{
			totalLength += spr㾆.ᜁ(lastPoint, lineSegment.ᜀ().ᜀ());
		}
		totalLength += (float)ArrayListHelper.smethod_7(lineSegment.ᜀ().ᜀ(), lineSegment.ᜀ().ᜁ(), lineSegment.ᜀ().ᜂ(), lineSegment.ᜀ().ᜃ());

		lastPoint = lineSegment.ᜀ().ᜃ();
		hasLastPoint = true;
		base.VisitCurve(lineSegment);
	}

	/// <summary>
	/// Static fields are shared by every instance, so Compute resets them before each visit.
	/// </summary>
	private static float totalLength;
	private static PointF lastPoint;
	private static bool hasLastPoint;
}
