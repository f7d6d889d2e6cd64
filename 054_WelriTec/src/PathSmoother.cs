/*
 * Rebuilds a path with each polyline edge turned into a four-value curve from CreateCurve, while
 * existing curves pass through unchanged. Build visits source, each path start opens a new
 * currentPath, and each path end appends it to result. Before appending, a closing curve from the
 * last end point back to the first start point is added when currentPath.ᜀ() is true.
 */
using System.Drawing;

internal class PathSmoother : spr䟒
{
	internal static spr䟞 Smooth(spr䟞 source)
	{
		PathSmoother smoother = new PathSmoother();
		return smoother.Build(source);
	}

	private spr䟞 Build(spr䟞 source)
	{
		result = new spr䟞();
		source.ᜃ(this);
		result.ᜀ(source.ᜀ());
		result.ᜀ(source.ᜁ());
		return result;
	}
	public override void VisitPathStart(spr䟟 linearRing)
	{
		currentPath = new spr䟟();
		currentPath.ᜀ(linearRing.ᜀ());
		hasStart = false;
		base.VisitPathStart(linearRing);
	}

	public override void VisitPathEnd(spr䟟 linearRing)
	{
		if (currentPath.ᜀ() && hasStart)
		{
			currentPath.ᜀ(CreateCurve(endPoint, startPoint));
		}
		result.ᜀ(currentPath);
		base.VisitPathEnd(linearRing);
	}

	public override void VisitPolyline(spr䟡 lineString)
	{
		if (lineString.ᜁ().Count == 0)
		{
			return;
		}
		PointF previous = (PointF)lineString.ᜁ()[0];
		if (!hasStart)
		{
			startPoint = previous;
			hasStart = true;
		}
		// A single-point polyline adds no curve but still sets the start and end points.
		for (int i = 1; i < lineString.ᜁ().Count; i++)
		{
			PointF current = (PointF)lineString.ᜁ()[i];
			currentPath.ᜀ(CreateCurve(previous, current));
			previous = current;
		}
		endPoint = previous;
		base.VisitPolyline(lineString);
	}

	private spr䟊 CreateCurve(PointF from, PointF to)
	{
		Segment lineSegment = new Segment(from, to);
		// Both inner values are the same point, taken from method_18 at half of method_14.
		PointF coordinate = lineSegment.method_18(0.5f * lineSegment.method_14());
		
		return new spr䟊(from, coordinate, coordinate, to);
	}

	public override void VisitCurve(spr䟊 lineSegment)
	{
		if (!hasStart)
		{
			startPoint = lineSegment.ᜀ().ᜀ();
			hasStart = true;
		}
		currentPath.ᜀ(lineSegment);
		endPoint = lineSegment.ᜀ().ᜃ();
		base.VisitCurve(lineSegment);
	}

	private spr䟞 result;
	private spr䟟 currentPath;
	private bool hasStart;
	private PointF startPoint = PointF.Empty;
	private PointF endPoint = PointF.Empty;
}
