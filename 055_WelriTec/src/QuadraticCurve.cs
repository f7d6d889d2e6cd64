/*
 * Rewrites a CurveSegment's three points, from ᜁ(), ᜂ() and ᜀ(), into per-axis coefficients. These
 * are a = p0 − 2·p1 + p2, kept in origin, b = 2·p1 − 2·p0, kept in extent, and c = p0, kept in
 * center. Transform then evaluates each axis as a·PointMath.ᜀ(t) + b·t + c. For y values 0, 2 and
 * 0, this gives a = −4, b = 4 and c = 0.
 */
using System.Drawing;

internal class QuadraticCurve
{
	private readonly CurveSegment segment;
	private readonly PointF origin;
	private readonly PointF extent;
	private readonly PointF center;
	internal CurveSegment Source
	{
		get
		{
			return this.segment;
		}
	}
	internal PointF Origin
	{
		get
		{
			return this.origin;
		}
	}
	internal PointF Extent
	{
		get
		{
			return this.extent;
		}
	}
	internal PointF Center
	{
		get
		{
			return this.center;
		}
	}
	internal QuadraticCurve(CurveSegment segment)
	{
		this.segment = segment;
		// Origin and Extent hold coefficients, not points on the curve; Center equals the
		// segment's ᜁ() point.
		this.origin = new PointF(QuadraticCurve.GetQuadraticCoefficient(segment, true), QuadraticCurve.GetQuadraticCoefficient(segment, false));
		this.extent = new PointF(QuadraticCurve.GetLinearCoefficient(segment, true), QuadraticCurve.GetLinearCoefficient(segment, false));
		this.center = segment.ᜁ();
	}
	internal PointF Transform(float t)
	{
		// At exactly 1 or 0, the segment's own points are returned directly rather than computed
		// from the coefficients.
		if (t == 1f)
		{
			return this.segment.ᜀ();
		}
		if (t == 0f)
		{
			return this.segment.ᜁ();
		}
		// Outside [0, 1], the result is PointF.Empty, which is (0,0), and nothing is extrapolated.
		// A NaN t fails every test above and goes on to be computed.
		if (t > 1f || t < 0f)
		{
			return PointF.Empty;
		}
		float x = this.ComputeCoordinate(t, true);
		float y = this.ComputeCoordinate(t, false);
		return new PointF(x, y);
	}
	private float ComputeCoordinate(float t, bool useX)
	{
		float quadratic = useX ? this.origin.X : this.origin.Y;
		float linear = useX ? this.extent.X : this.extent.Y;
		float constant = useX ? this.center.X : this.center.Y;
		return quadratic * PointMath.ᜀ(t) + t * linear + constant;
	}
	private static float GetQuadraticCoefficient(CurveSegment segment, bool useX)
	{
		float[] array = QuadraticCurve.GetComponents(segment, useX);
		float num = array[0];
		float num2 = array[1];
		float num3 = array[2];
		return num - 2f * num2 + num3;
	}
	private static float GetLinearCoefficient(CurveSegment segment, bool useX)
	{
		float[] array = QuadraticCurve.GetComponents(segment, useX);
		float num = array[0];
		float num2 = array[1];
		return -2f * num + 2f * num2;
	}
	/// <summary>
	/// Returns [p0, p1, p2] for one axis. It is called once for each coefficient and axis, so the
	/// constructor fetches the points four times.
	/// </summary>
	private static float[] GetComponents(CurveSegment segment, bool useX)
	{
		float[] result = new float[3];
		PointF start = segment.ᜁ();
		result[0] = useX ? start.X : start.Y;
		PointF control = segment.ᜂ();
		result[1] = useX ? control.X : control.Y;
		PointF end = segment.ᜀ();
		result[2] = useX ? end.X : end.Y;
		return result;
	}
}
