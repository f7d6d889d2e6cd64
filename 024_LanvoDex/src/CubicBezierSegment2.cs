/*
 * Stores one cubic Bézier curve as a start point, two control points and an end point; because it
 * is a struct, assigning it copies all four points.
 */
using System.Drawing;

using System.Drawing.Printing;

using System.Runtime.CompilerServices;

internal struct CubicBezierSegment2
{
	public PointF StartPoint { get; set; }

	public PointF FirstControlPoint { get; set; }

	public PointF SecondControlPoint { get; set; }

	public PointF EndPoint { get; set; }
}
