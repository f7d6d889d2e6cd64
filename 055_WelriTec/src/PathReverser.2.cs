/*
 * Reverses a path shape: its figures are taken from last to first and rebuilt with reversed
 * segments, then added to a copy of the shape made by Copy(false).
 */
using System.Collections;
using System.Drawing;

internal partial class PathReverser : PathVisitor
{
	internal static Shape2 Reverse(Shape2 shape)
	{
		PathReverser reverser = new PathReverser();
		return reverser.ReverseShape(shape);
	}

	internal Shape2 ReverseShape(Shape2 shape)
	{
		Shape2 result = shape.Copy(false);
		for (int index = ((PathElementContainer)shape).Count() - 1; index >= 0; index--)
		{
			PathFigure source = (PathFigure)((PathElementContainer)shape).Item(index);
			this.figure = new PathFigure();
			this.figure.Attributes(source.Attributes());
			// Accept dispatches to the Visit methods below, which insert at index 0, so segment
			// order is reversed within each figure.
			source.Accept(this);
			((PathElementContainer)result).Add(this.figure);
		}
		return result;
	}

	public override void Visit(PolylineSegment segment)
	{
		ArrayList points = (ArrayList)segment.Points().Clone();
		points.Reverse();
		PolylineSegment reversed = new PolylineSegment((PointF[])points.ToArray(typeof(PointF)));
		((PathElementContainer)this.figure).Insert(0, reversed);
	}

	public override void Visit(BezierSegment segment)
	{
		// Start and end points swap, and so do the two control points, so the same curve is traced
		// the other way.
		BezierSegment reversed = new BezierSegment(segment.Curve().EndPoint(), segment.Curve().Control2(), segment.Curve().Control1(), segment.Curve().StartPoint());
		((PathElementContainer)this.figure).Insert(0, reversed);
	}
}
