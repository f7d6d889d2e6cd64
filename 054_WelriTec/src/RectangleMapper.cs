using System.Drawing;
using System.Linq;

/// <summary>
/// Maps points from the bounds rectangle into the region between guide subpath 0 (top) and guide
/// subpath 1 (bottom).
/// </summary>
internal class RectangleMapper : PointMapperBase
{
	private float left;
	private float top;
	private float width;
	private float height;

	// the point is located in rectangle (bounds.Left; bounds.Top ; bounds.Left + bounds.Width ;  bounds.Top + bounds.Height)
	// it is skewed in such a way that it is transformed from rectangle to trapezoid delimited by lines of the path

	protected override PointF MapPoint(PointF point)
	{
		float offsetX = point.X - left;
		float offsetY = point.Y - top;

		float ratioX = offsetX / width;
		float ratioY = offsetY / height;

		// Ratios are capped at 1 only. Points left of or above the bounds keep negative ratios.
		if (ratioX > 1)
			ratioX = 1;

		if (ratioY > 1)
			ratioY = 1;

		PointF topPoint = curveSampler.PointAt(segments[0], ratioX);
		PointF bottomPoint = curveSampler.PointAt(segments[1], ratioX);

		float distance = GeometryMath.Distance(topPoint, bottomPoint);

		// Moves from the top guide toward the bottom guide by ratioY of their distance. A ratioY
		// of 0.5 gives the midpoint.
		return CurveSampler.PointAtDistance(topPoint, bottomPoint,
			distance * ratioY);
	}

	protected override void Initialize()
	{
		left = bounds.Left;
		top = bounds.Top;
		width = bounds.Width;
		height = bounds.Height;
	}
}
