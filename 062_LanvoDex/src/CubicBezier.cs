/*
 * Builds a cubic Bézier from a quadratic and breaks it back into a chain of quadratic
 * approximations. ToQuadratics halves the cubic through Subdivide and Split until four pieces
 * remain. It then maps each piece to one quadratic. Pieces come out in order from start to end, so
 * neighbouring quadratics share endpoints.
 */
using System.Collections;
using System.Drawing;

internal partial struct CubicBezier
{
	PointF firstControl;
	PointF secondControl;
	PointF endPoint;
	PointF startPoint;
	
	/// <summary>
	/// Degree elevation: each cubic control lies two thirds of the way from an endpoint toward the
	/// quadratic control, so the cubic traces the same curve. For example, start (0,0), control
	/// (3,3) and end (6,0) give controls (2,2) and (4,2).
	/// </summary>
	public CubicBezier(PointF start, PointF control, PointF end)
	{
		startPoint = start;
		firstControl = new PointF(TwoThirdsToward(start.X, control.X), TwoThirdsToward(start.Y, control.Y));
		secondControl = new PointF(TwoThirdsToward(end.X, control.X), TwoThirdsToward(end.Y, control.Y));
		endPoint = end;
	}
    
    public PointF StartPoint
    {
        get { return startPoint; }
        set { startPoint = value; }
    }
    
    public PointF FirstControl
    {
        get { return firstControl; }
        set { firstControl = value; }
    }
    
    public PointF SecondControl
    {
        get { return secondControl; }
        set { secondControl = value; }
    }
    
    public PointF EndPoint
    {
        get { return endPoint; }
        set { endPoint = value; }
    }
	
	private static float TwoThirdsToward(float from, float to)
	{
		return (2f * to + from) / 3f;
	}
	
	public QuadraticCurve[] ToQuadratics()
	{
		return ConvertToQuadratics(this);
	}
	
	private static QuadraticCurve[] ConvertToQuadratics(CubicBezier curve)
	{
		ArrayList pieces = new ArrayList();
		// A depth of 4 yields four pieces, each covering a quarter of the parameter range.
		Subdivide(curve, 4, pieces);
		QuadraticCurve[] result = new QuadraticCurve[pieces.Count];
		for (int i = 0; i < pieces.Count; i++)
		{
			result[i] = ToQuadratic((CubicBezier)pieces[i]);
		}
		return result;
	}
	
	/// <summary>
	/// Endpoints are kept exactly, and the control is the average of the two cubic controls, so the
	/// result meets the cubic at both ends but may stray between them.
	/// </summary>
	private static QuadraticCurve ToQuadratic(CubicBezier curve)
	{
		QuadraticCurve quadratic = default(QuadraticCurve);
		quadratic.StartPoint = curve.StartPoint;
		quadratic.ControlPoint = Midpoint(curve.FirstControl, curve.SecondControl);
		quadratic.EndPoint = curve.EndPoint;
		return quadratic;
	}
	
	/// <summary>
	/// Depth 4 makes two calls at depth 2, giving four pieces. Depth 3 also gives four, depth 6
	/// gives eight, and any depth up to 2, zero or negative included, gives two.
	/// </summary>
	private static void Subdivide(CubicBezier curve, int depth, ArrayList output)
	{
		if (depth > 2)
		{
			int halfDepth = depth / 2;
			CubicBezier[] halves = Split(curve);
			for (int i = 0; i < halves.Length; i++)
			{
				CubicBezier half = halves[i];
				Subdivide(half, halfDepth, output);
			}
			return;
		}
		CubicBezier[] parts = Split(curve);
		foreach (CubicBezier part in parts)
		{
			output.Add(part);
		}
	}
	
	/// <summary>
	/// Splits the curve at t = 0.5 with three rounds of midpoints. The shared point center lies on
	/// the curve.
	/// </summary>
	private static CubicBezier[] Split(CubicBezier curve)
	{
		CubicBezier[] parts = new CubicBezier[2];
		PointF startMid = Midpoint(curve.StartPoint, curve.FirstControl);
		PointF controlMid = Midpoint(curve.FirstControl, curve.SecondControl);
		PointF endMid = Midpoint(curve.SecondControl, curve.EndPoint);
		PointF leftMid = Midpoint(startMid, controlMid);
		PointF rightMid = Midpoint(controlMid, endMid);
		PointF center = Midpoint(leftMid, rightMid);
		parts[0] = default(CubicBezier);
		parts[0].StartPoint = curve.StartPoint;
		parts[0].FirstControl = startMid;
		parts[0].SecondControl = leftMid;
		parts[0].EndPoint = center;
		parts[1] = default(CubicBezier);
		parts[1].StartPoint = center;
		parts[1].FirstControl = rightMid;
		parts[1].SecondControl = endMid;
		parts[1].EndPoint = curve.EndPoint;
		return parts;
	}
	
	private static PointF Midpoint(PointF first, PointF second)
	{
		return new PointF((first.X + second.X) / 2f, (first.Y + second.Y) / 2f);
	}
}
