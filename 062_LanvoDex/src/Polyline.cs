/*
 * Holds a mutable list of PointF vertices. It can be built empty, from two points, from
 * interleaved x,y values or from an array, and it supports copying and in-place transformation.
 */
using System.Collections;
using System.Drawing;

internal class Polyline : PsNode, IPsShape, IPsCloneable
{
	private readonly ArrayList points = new ArrayList();

	public Polyline()
	{
	}

	public Polyline(PointF start, PointF end)
	{
		points.Add(start);
		points.Add(end);
	}

	public Polyline(float[] coordinates)
	{
		// Values are read as x,y pairs and an odd trailing value is dropped, so 5 values give 2
		// points.
		int count = coordinates.Length / 2;
		for (int i = 0; i < count; i++)
		{
			points.Add(new PointF(coordinates[i * 2], coordinates[i * 2 + 1]));
		}
	}

	public Polyline(PointF[] source)
	{
		foreach (PointF point in source)
		{
			points.Add(point);
		}
	}

	public ArrayList Points
	{
		get
		{
			return points;
		}
	}

	public PsNode Clone()
	{
		Polyline result = new Polyline();
		for (int i = 0; i < points.Count; i++)
		{
			PointF point = (PointF)points[i];
			result.points.Add(new PointF(point.X, point.Y));
		}
		return result;
	}

	PsNode IPsCloneable.CloneNode()
	{
		return Clone();
	}

	public void TransformPoints(TransformMatrix matrix)
	{
		// The points are copied into an array because the matrix transforms arrays; the results
		// are then written back in the same order.
		PointF[] array = new PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			array[i] = (PointF)points[i];
		}
		matrix.TransformPoints(array);
		for (int i = 0; i < array.Length; i++)
		{
			points[i] = array[i];
		}
	}

	public override void Visit(PsVisitor visitor)
	{
		visitor.Enter(this);
	}

	public override PsNode CloneShape()
	{
		return Clone();
	}
}
