/*
 * Computes the axis-aligned bounding box of a document shape after its rotation and stroke width
 * are applied. GetBounds creates a fresh instance, Calculate gets four corners, rotates them
 * unless the shape is a group, and ComputeExtent folds them into the min/max fields that form the
 * returned rectangle. For groups the rotation is applied inside GetCorners, and the box comes from
 * the render group's content bounds mapped through the group's rotated local frame.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System.Drawing;

internal class ShapeExtentCalculator
{
	private float minX;

	private float maxX;

	private float minY;

	private float maxY;

	internal static RectangleF GetBounds(DocShape A_0, RenderGroup A_1)
	{
		return new ShapeExtentCalculator().Calculate(A_0, A_1);
	}

	private RectangleF Calculate(DocShape A_0, RenderGroup A_1)
	{
		PointF[] array = GetCorners(A_0, A_1);
		// Group corners are already rotated in GetCorners, so rotating them again here would apply
		// the angle twice.
		if (A_0.GetShape().ShapeType != ShapeType.Group)
		{
			Rotate(A_0, array);
		}
		this.ComputeExtent(array);
		return new RectangleF(minX, minY, maxX - minX, maxY - minY);
	}

	private static PointF[] GetCorners(DocShape A_0, RenderGroup A_1)
	{
		RectangleF rectangleF;
		if (A_0.GetShape().ShapeType == ShapeType.Group)
		{
			rectangleF = GetContentBounds(A_1);
			PointF[] corners = GeometryUtil.ToPoints(GetLocalBounds(A_0));
			Rotate(A_0, corners);
			// A group with no measurable content falls back to its own local box, rotated.
			if (rectangleF == RectangleF.Empty)
			{
				return corners;
			}
			else
			{
				rectangleF = GeometryUtil.Transform(rectangleF, GeometryUtil.CreateTransform(corners));
			}
			return GeometryUtil.ToPoints(rectangleF);
		}
		rectangleF = GetLocalBounds(A_0);
		ShapeObject shapeObject = (ShapeObject)A_0.GetShape();
		float left = rectangleF.Left;
		float top = rectangleF.Top;
		float right = rectangleF.Right;
		float bottom = rectangleF.Bottom;
		float topStroke = 0f;
		float bottomStroke = 0f;
		float leftStroke = 0f;
		float rightStroke = 0f;
		StrokeFormat stroke = shapeObject.Stroke;
		bool outerStroke = PenConverter.HasOuterStroke(shapeObject);
		if (stroke.IsVisible())
		{
			topStroke = (float)stroke.GetWeight();
			bottomStroke = topStroke;
			leftStroke = topStroke;
			rightStroke = topStroke;
		}
		// An outer stroke lies fully outside the edge; otherwise the stroke is centred on it, so
		// only half the weight sticks out. With weight 2, a 0..10 box becomes -1..11.
		float factor = outerStroke ? 1f : 0.5f;
		left -= leftStroke * factor;
		top -= topStroke * factor;
		right += rightStroke * factor;
		bottom += bottomStroke * factor;
		PointF[] points = new PointF[4];
		points[0] = new PointF(left, top);
		points[1] = new PointF(right, top);
		points[2] = new PointF(right, bottom);
		points[3] = new PointF(left, bottom);
		return points;
	}

	private static RectangleF GetContentBounds(RenderGroup A_0)
	{
		return new BoundsCalculator().Calculate(A_0);
	}

	private static RectangleF GetLocalBounds(DocShape A_0)
	{
		// Without a coordinate size, the shape's size in points is used. Otherwise the coordinate
		// size is transformed by the shape, and only the resulting width and height are kept,
		// placed at the origin.
		if (A_0.GetCoordSize().IsEmpty)
		{
			SizeF sizeInPoints = A_0.GetShape().SizeInPoints;
			return new RectangleF(0f, 0f, sizeInPoints.Width, sizeInPoints.Height);
		}
		ShapeBase shapeBase = A_0.GetShape();
		float x = 0f;
		float y = 0f;
		SizeF size = A_0.GetCoordSize();
		float width = size.Width;
		size = A_0.GetCoordSize();
		RectangleF rectangleF = shapeBase.TransformCoordinates(new RectangleF(x, y, width, size.Height));
		float width2 = rectangleF.Width;
		float height = rectangleF.Height;
		return new RectangleF(0f, 0f, width2, height);
	}

	private static void Rotate(DocShape A_0, PointF[] A_1)
	{
		TransformMatrix transformMatrix = new TransformMatrix();
		double totalRotation = A_0.GetShape().TotalRotation;
		// Points 0 and 2 are opposite corners, so their midpoint is the box centre. A zero angle
		// leaves the matrix as identity.
		if (totalRotation != 0.0)
		{
			PointF pointF = A_1[0];
			PointF pointF2 = A_1[2];
			transformMatrix.RotateAt((float)totalRotation, new PointF(pointF.X + (pointF2.X - pointF.X) * 0.5f, pointF.Y + (pointF2.Y - pointF.Y) * 0.5f));
		}
		transformMatrix.TransformPoints(A_1);
	}

	private void ComputeExtent(PointF[] A_0)
	{
		// Reads exactly the first four points, seeding both bounds from the first one.
		minX = A_0[0].X;
		minY = A_0[0].Y;
		maxX = minX;
		maxY = minY;
		for (int i = 0; i < 4; i++)
		{
			PointF pointF = A_0[i];
			if (pointF.X < minX)
			{
				minX = pointF.X;
			}
			if (pointF.Y > maxY)
			{
				maxY = pointF.Y;
			}
			if (pointF.X > maxX)
			{
				maxX = pointF.X;
			}
			if (pointF.Y < minY)
			{
				minY = pointF.Y;
			}
		}
	}
}
