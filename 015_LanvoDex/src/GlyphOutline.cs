/// <summary>
/// Builds contours of segments from nested arrays of numbers, reading each inner array two values
/// at a time: outer arrays become sprῬ contours of CurveSegment, and inner arrays become contours
/// of LineSegment2. Intersects and FindNearestValue both walk the outer contours first, then the
/// inner ones, and stop at the first segment whose ᜂ(value) holds. Intersects reports whether such
/// a segment exists. FindNearestValue returns that segment's ᜄ(value), or hands the input back
/// unchanged when no segment matches, so a value is only adjusted when some segment claims it.
/// </summary>
internal class GlyphOutline : sprᷯ
{
	private sprῬ[] outerContours;
	private sprῬ[] innerContours;
	public GlyphOutline(double[][] outerPoints, double[][] innerPoints)
	{
		outerContours = new sprῬ[outerPoints.Length];
		innerContours = new sprῬ[innerPoints.Length];
		for (int i = 0; i < outerPoints.Length; i++)
		{
			outerContours[i] = new sprῬ();
			for (int j = 0; j < outerPoints[i].Length; j++)
			{
				outerContours[i].Add(new CurveSegment(outerPoints[i][j], outerPoints[i][++j]));
			}
		}
		for (int i = 0; i < innerPoints.Length; i++)
		{
			innerContours[i] = new sprῬ();
			for (int j = 0; j < innerPoints[i].Length; j++)
			{
				innerContours[i].Add(new LineSegment2(innerPoints[i][j], innerPoints[i][++j]));
			}
		}
	}
	public sprῬ[] OuterContours
	{
		get
		{
			return outerContours;
		}
	}
	public sprῬ[] InnerContours
	{
		get
		{
			return innerContours;
		}
	}
	public bool Intersects(double value)
	{
		foreach (sprῬ contour in outerContours)
		{
			foreach (CurveSegment segment in contour)
			{
				if (segment.ᜂ(value))
				{
					return true;
				}
			}
		}
		foreach (sprῬ contour in innerContours)
		{
			foreach (CurveSegment segment in contour)
			{
				if (segment.ᜂ(value))
				{
					return true;
				}
			}
		}
		return false;
	}
	public double FindNearestValue(double value)
	{
		foreach (sprῬ contour in outerContours)
		{
			foreach (CurveSegment segment in contour)
			{
				if (segment.ᜂ(value))
				{
					return segment.ᜄ(value);
				}
			}
		}
		foreach (sprῬ contour in innerContours)
		{
			foreach (CurveSegment segment in contour)
			{
				if (segment.ᜂ(value))
				{
					return segment.ᜄ(value);
				}
			}
		}
		return value;
	}
}
