/*
 * Holds one cubic Bézier segment as a start point, two control points and an end point. The
 * three-point constructor lifts a quadratic curve to this cubic form. Flatten splits the cubic at
 * its midpoint with de Casteljau's rule until recursion stops. It then turns each piece back into
 * a three-point PathVertex, whose middle point is the mean of the piece's two control points.
 */
using System;

using System.Drawing;

using System.Collections;

internal struct CurveData
{
	private PointF controlPoint1;
	private PointF controlPoint2;
	private PointF endPoint;
	private PointF startPoint;

	public CurveData(PointF start, PointF control, PointF end)
	{
		this.startPoint = start;
		// Each cubic control point lies two thirds of the way from its end point toward the
		// quadratic control point. For example, start 0 and control 3 give (0 + 6) / 3 = 2.
		this.controlPoint1 = new PointF(CurveData.Blend(start.X, control.X), CurveData.Blend(start.Y, control.Y));
		this.controlPoint2 = new PointF(CurveData.Blend(end.X, control.X), CurveData.Blend(end.Y, control.Y));
		this.endPoint = end;
	}
	public PointF StartPoint
	{
		get
		{
			return this.startPoint;
		}
		set
		{
			this.startPoint = value;
		}
	}
	public PointF ControlPoint1
	{
		get
		{
			return this.controlPoint1;
		}
		set
		{
			this.controlPoint1 = value;
		}
	}
	public PointF ControlPoint2
	{
		get
		{
			return this.controlPoint2;
		}
		set
		{
			this.controlPoint2 = value;
		}
	}
	public PointF EndPoint
	{
		get
		{
			return this.endPoint;
		}
		set
		{
			this.endPoint = value;
		}
	}
	private static float Blend(float outer, float control)
	{
		return (outer + 2f * control) / 3f;
	}
	public PathVertex[] Flatten()
	{
		return CurveData.FlattenCurve(this);
	}
	private static PathVertex[] FlattenCurve(CurveData curve)
	{
		ArrayList segments = new ArrayList();
		// Depth 4 splits once and recurses at depth 2, where each split is kept, giving four
		// segments.
		CurveData.Subdivide(curve, 4, segments);
		PathVertex[] vertices = new PathVertex[segments.Count];
		for (int i = 0; i < segments.Count; i++)
		{
			vertices[i] = CurveData.ToVertex((CurveData)segments[i]);
		}
		return vertices;
	}
	private static PathVertex ToVertex(CurveData curve)
	{
		PathVertex vertex = default(PathVertex);
		vertex.twd(curve.StartPoint);
		vertex.twc(CurveData.Midpoint(curve.ControlPoint1, curve.ControlPoint2));
		vertex.twe(curve.EndPoint);
		return vertex;
	}
	private static void Subdivide(CurveData curve, int depth, ArrayList segments)
	{
		CurveData[] halves = CurveData.Split(curve);
		// At depth 2 or less the halves are kept. Otherwise depth is halved, so depth 8 runs 8, 4,
		// 2 and gives eight segments.
		if (depth <= 2)
		{
			for (int i = 0; i < halves.Length; i++)
			{
				segments.Add(halves[i]);
			}
		}
		else
		{
			int nextDepth = depth / 2;
			for (int i = 0; i < halves.Length; i++)
			{
				CurveData.Subdivide(halves[i], nextDepth, segments);
			}
		}
	}
	/// <summary>
	/// Splitting at t = 0.5 makes center a point on the curve, and both halves share it as an end
	/// point.
	/// </summary>
	private static CurveData[] Split(CurveData curve)
	{
		CurveData[] halves = new CurveData[2];
		PointF startMid = CurveData.Midpoint(curve.StartPoint, curve.ControlPoint1);
		PointF controlMid = CurveData.Midpoint(curve.ControlPoint1, curve.ControlPoint2);
		PointF endMid = CurveData.Midpoint(curve.ControlPoint2, curve.EndPoint);
		PointF leftMid = CurveData.Midpoint(startMid, controlMid);
		PointF rightMid = CurveData.Midpoint(controlMid, endMid);
		PointF center = CurveData.Midpoint(leftMid, rightMid);
		halves[0] = default(CurveData);
		halves[0].StartPoint = curve.StartPoint;
		halves[0].ControlPoint1 = startMid;
		halves[0].ControlPoint2 = leftMid;
		halves[0].EndPoint = center;
		halves[1] = default(CurveData);
		halves[1].StartPoint = center;
		halves[1].ControlPoint1 = rightMid;
		halves[1].ControlPoint2 = endMid;
		halves[1].EndPoint = curve.EndPoint;
		return halves;
	}
	private static PointF Midpoint(PointF first, PointF second)
	{
		return new PointF((first.X + second.X) / 2f, (first.Y + second.Y) / 2f);
	}
}
