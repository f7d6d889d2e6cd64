/*
 * Represents a four-corner shape that can be transformed in place and deep-copied. Its corners
 * live in a QuadPoints value that every constructor fills, either from four points, an array, an
 * existing QuadPoints or three points passed to QuadPoints. Transform pushes all four corners
 * through the transformer at once and stores the results. Copy and both Clone forms build a new
 * shape from fresh copies of the corners.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class QuadrilateralShape : Shape, ITransformable, IShapeCloneable
{
	private QuadPoints points;

	public QuadrilateralShape()
	{
	}

	public QuadrilateralShape(QuadPoints matrix)
	{
		points = matrix;
	}

	public QuadrilateralShape(PointF p0, PointF p1, PointF p2, PointF p3)
		: this()
	{
		points = new QuadPoints();
		points.Point0(p0);
		points.Point1(p1);
		points.Point2(p2);
		points.Point3(p3);
	}

	/// <summary>
	/// Only the first four array elements are used, and a shorter array throws.
	/// </summary>
	public QuadrilateralShape(PointF[] pointArray)
		: this(pointArray[0], pointArray[1], pointArray[2], pointArray[3])
	{
	}

	public QuadrilateralShape(PointF a, PointF b, PointF v)
	{
		points = new QuadPoints(a, b, v);
	}

	public QuadPoints Points()
	{
		return points;
	}

	public void Points(QuadPoints value)
	{
		points = value;
	}

	public Shape Clone()
	{
		QuadPoints matrix = default(QuadPoints);
		matrix.Point0(new PointF(points.Point0().X, points.Point0().Y));
		matrix.Point3(new PointF(points.Point3().X, points.Point3().Y));
		matrix.Point1(new PointF(points.Point1().X, points.Point1().Y));
		matrix.Point2(new PointF(points.Point2().X, points.Point2().Y));
		QuadrilateralShape obj = new QuadrilateralShape(matrix);
		obj.points = matrix;
		return obj;
	}

	Shape IShapeCloneable.Clone()
	{
		return this.Clone();
	}

	public void Transform(PointTransformer transformer)
	{
		// All corners go to the transformer in one array, so they are mapped together and written
		// back in the same Point0 to Point3 order.
		PointF[] array = new PointF[4]
		{
			points.Point0(),
			points.Point1(),
			points.Point2(),
			points.Point3()
		};
		transformer.TransformPoints(array);
		points.Point0(array[0]);
		points.Point1(array[1]);
		points.Point2(array[2]);
		points.Point3(array[3]);
	}

	public override void Accept(ShapeVisitor visitor)
	{
		visitor.Visit(this);
	}

	public override Shape Copy()
	{
		return Clone();
	}
}
