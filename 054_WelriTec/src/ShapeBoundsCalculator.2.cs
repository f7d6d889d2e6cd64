/*
 * Computes the bounding rectangle of a shape node from its size and stroke, then takes the minimum
 * and maximum of its corner points. GetBounds builds a new calculator per call because the four
 * extent fields hold per-call state. For an ordinary shape, GetCornerPoints pads the origin-based
 * size by the stroke, RotatePoints passes the TotalRotation angle and the box centre to a
 * TransformMatrix, and UpdateExtents reduces the result. Group shapes are handled inside
 * GetCornerPoints instead.
 */
using System.Drawing;
using WelriTec.Fields.Shape;
using WelriTec.Fields;

internal class ShapeBoundsCalculator
{
	private float minX;

	private float maxX;

	private float minY;

	private float maxY;

	internal static RectangleF GetBounds(ShapeNode shape, ContainerNode container)
	{
		// The instance is used once; its min and max fields are only valid after CalculateBounds
		// runs.
		ShapeBoundsCalculator calculator = new ShapeBoundsCalculator();
		return calculator.CalculateBounds(shape, container);
	}

	private RectangleF CalculateBounds(ShapeNode shape, ContainerNode container)
	{
		PointF[] pointFs = ShapeBoundsCalculator.GetCornerPoints(shape, container);
		// Group corner points already went through RotatePoints inside GetCornerPoints, so they
		// are not passed to it a second time here.
		if (shape.ᜁ().ShapeType != WelriTec.Documents.ShapeType.Group)
		{
			ShapeBoundsCalculator.RotatePoints(shape, pointFs);
		}
		this.UpdateExtents(pointFs);
		// Width and height are never negative, because maxX starts at minX and only grows, and the
		// same holds for maxY.
		return new RectangleF(this.minX, this.minY, this.maxX - this.minX, this.maxY - this.minY);
	}

	private static PointF[] GetCornerPoints(ShapeNode shape, ContainerNode container)
	{
		RectangleF rectangleF;
		if (shape.ᜁ().ShapeType == WelriTec.Documents.ShapeType.Group)
		{
			RectangleF containerBounds = ShapeBoundsCalculator.GetContainerBounds(container);
			PointF[] groupPoints = GeometryHelper.ᜀ(ShapeBoundsCalculator.GetShapeBounds(shape));
			ShapeBoundsCalculator.RotatePoints(shape, groupPoints);
			// An Empty container rectangle falls back to the shape's own origin-based bounds.
			rectangleF = (containerBounds == RectangleF.Empty ? ShapeBoundsCalculator.GetShapeBounds(shape) : GeometryHelper.ᜀ(containerBounds, GeometryHelper.ᜁ(groupPoints)));
			return GeometryHelper.ᜀ(rectangleF);
		}
		ShapeObject shapeObject = (ShapeObject)shape.ᜁ();
		rectangleF = ShapeBoundsCalculator.GetShapeBounds(shape);
		float left = rectangleF.Left;
		float top = rectangleF.Top;
		float right = rectangleF.Right;
		float bottom = rectangleF.Bottom;
		float topStroke = 0f;
		float bottomStroke = 0f;
		float leftStroke = 0f;
		float rightStroke = 0f;
		StrokeInfo stroke = shapeObject.Stroke;
		bool useFullWidth = LineConverter.ᜀ(shapeObject);
		// Padding applies only when stroke.ᜂ() is true; otherwise all four sides stay at zero.
		if (stroke.ᜂ())
		{
			topStroke = (float)stroke.ᜃ();
			bottomStroke = topStroke;
			leftStroke = topStroke;
			rightStroke = topStroke;
		}
		// For example, a 100 by 50 shape with a stroke value of 4 and a factor of 0.5 becomes the
		// corners (-2,-2) to (102,52).
		float strokeFactor = (useFullWidth ? 1f : 0.5f);
		float scale = strokeFactor;
		left -= leftStroke * scale;
		top -= topStroke * scale;
		right += rightStroke * scale;
		bottom += bottomStroke * scale;
		return new PointF[] { new PointF(left, top), new PointF(right, top), new PointF(right, bottom), new PointF(left, bottom) };
	}

	private static RectangleF GetContainerBounds(ContainerNode container)
	{
		RectangleCalculator rectangleCalculator = new RectangleCalculator();
		return rectangleCalculator.ᜁ((BorderLayer)container);
	}

	private static RectangleF GetShapeBounds(ShapeNode shape)
	{
		float width;
		float height;
		// The origin is always (0,0); only the width and height change between the two branches.
		if (!shape.ᜇ().IsEmpty)
		{
			RectangleF rectangleF = shape.ᜁ().ᜂ(new RectangleF(0f, 0f, shape.ᜇ().Width, shape.ᜇ().Height));
			width = rectangleF.Width;
			height = rectangleF.Height;
		}
		else
		{
			SizeF sizeInPoints = shape.ᜁ().SizeInPoints;
			width = sizeInPoints.Width;
			height = sizeInPoints.Height;
		}
		return new RectangleF(0f, 0f, width, height);
	}

	private static void RotatePoints(ShapeNode shape, PointF[] points)
	{
		TransformMatrix matrix = new TransformMatrix();
		double totalRotation = shape.ᜁ().TotalRotation;
		PointF topLeft = points[0];
		PointF bottomRight = points[2];
		if (totalRotation != 0)
		{
			// The pivot is the midpoint of corners 0 and 2; for (0,0) and (100,50) it is (50,25).
			matrix.ᜀ((float)totalRotation, new PointF(topLeft.X + (float)((bottomRight.X - topLeft.X) * 0.5f), topLeft.Y + (float)((bottomRight.Y - topLeft.Y) * 0.5f)));
		}
		matrix.ᜀ(points);
	}

	private void UpdateExtents(PointF[] points)
	{
		// Extents are seeded from the first point, so the array must be non-empty; an empty array
		// throws IndexOutOfRangeException.
		this.minX = points[0].X;
		this.minY = points[0].Y;
		this.maxX = this.minX;
		this.maxY = this.minY;
		for (int i = 0; i < (int)points.Length; i++)
		{
			PointF pointF = points[i];
			if (pointF.X < this.minX)
			{
				this.minX = pointF.X;
			}
			if (pointF.Y < this.minY)
			{
				this.minY = pointF.Y;
			}
			if (pointF.X > this.maxX)
			{
				this.maxX = pointF.X;
			}
			if (pointF.Y > this.maxY)
			{
				this.maxY = pointF.Y;
			}
		}
	}
}
