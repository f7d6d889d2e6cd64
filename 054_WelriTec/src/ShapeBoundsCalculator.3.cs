/*
 * Computes the axis-aligned rectangle that encloses a shape once outline width and rotation are
 * counted. GetBounds makes a fresh instance per call, because the four min/max fields are working
 * state filled by UpdateBounds. Calculate takes four corners from GetCorners, rotates them about
 * their centre unless the shape is a group, then spans the rectangle over their extremes.
 * Non-group corners start from a size-only rectangle at (0, 0).
 */
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapeBoundsCalculator
{
	private float minX;

	private float maxX;

	private float minY;

	private float maxY;

	internal static RectangleF GetBounds(ShapeWrapper shape, ShapeTransform transform)
	{
		ShapeBoundsCalculator calculator = new ShapeBoundsCalculator();
		return calculator.Calculate(shape, transform);
	}

	private RectangleF Calculate(ShapeWrapper shape, ShapeTransform transform)
	{
		PointF[] corners = GetCorners(shape, transform);
		// Groups skip this because GetCorners already rotated the group's own points.
		if (shape.ᜁ().ShapeType != ShapeType.Group)
		{
			ApplyRotation(shape, corners);
		}
		UpdateBounds(corners);
		return new RectangleF(minX, minY, maxX - minX, maxY - minY);
	}

	private static PointF[] GetCorners(ShapeWrapper shape, ShapeTransform transform)
	{
		if (shape.ᜁ().ShapeType == ShapeType.Group)
		{
			// Empty transform bounds fall back to the shape size; otherwise they are combined with
			// the rotated points by sprÅ.ᜀ.
			RectangleF groupBounds = GetTransformBounds(transform);
			PointF[] points = sprÅ.ᜀ(GetShapeBounds(shape));
			ApplyRotation(shape, points);
			if (groupBounds == RectangleF.Empty)
			{
				groupBounds = GetShapeBounds(shape);
			}
			else
			{
				groupBounds = sprÅ.ᜀ(groupBounds, sprÅ.ᜁ(points));
			}
			return sprÅ.ᜀ(groupBounds);
		}
		RectangleF rect = GetShapeBounds(shape);
		ShapeObject shapeObject = (ShapeObject)shape.ᜁ();
		float left = rect.Left;
		float top = rect.Top;
		float right = rect.Right;
		float bottom = rect.Bottom;
		float topWidth = 0f;
		float bottomWidth = 0f;
		float leftWidth = 0f;
		float rightWidth = 0f;
		LineStyle stroke = shapeObject.Stroke;
		bool fullWidth = ShapeLineHelper.ᜀ(shapeObject);
		if (stroke.ᜂ())
		{
			topWidth = (float)stroke.ᜃ();
			bottomWidth = topWidth;
			leftWidth = topWidth;
			rightWidth = topWidth;
		}
		// Outline width moves each edge out by half the width, or the whole width when
		// ShapeLineHelper.ᜀ is true; e.g. a 100×50 rect with width 4 spans (-2,-2) to (102,52), or
		// (-4,-4) to (104,54).
		float factor = fullWidth ? 1f : 0.5f;
		left -= leftWidth * factor;
		top -= topWidth * factor;
		right += rightWidth * factor;
		bottom += bottomWidth * factor;
		return new[]
		{
			new PointF(left, top),
			new PointF(right, top),
			new PointF(right, bottom),
			new PointF(left, bottom)
		};
	}

	private static RectangleF GetTransformBounds(ShapeTransform transform)
	{
		ShapeRectangleCalculator calculator = new ShapeRectangleCalculator();
		return calculator.ᜁ((ShapeAdapter)transform);
	}

	private static RectangleF GetShapeBounds(ShapeWrapper shape)
	{
		float width;
		float height;
		SizeF size = shape.ᜇ();
		// An empty ᜇ() size falls back to SizeInPoints.
		if (size.IsEmpty)
		{
			SizeF sizeInPoints = shape.ᜁ().SizeInPoints;
			width = sizeInPoints.Width;
			height = sizeInPoints.Height;
		}
		else
		{
			ShapeBase baseShape = shape.ᜁ();
			RectangleF rect = baseShape.ᜂ(new RectangleF(0f, 0f, shape.ᜇ().Width, shape.ᜇ().Height));
			width = rect.Width;
			height = rect.Height;
		}
		return new RectangleF(0f, 0f, width, height);
	}

	private static void ApplyRotation(ShapeWrapper shape, PointF[] points)
	{
		RotationDrawer drawer = new RotationDrawer();
		double angle = shape.ᜁ().TotalRotation;
		PointF first = points[0];
		PointF third = points[2];
		if (angle != 0.0)
		{
			// The centre is the midpoint of opposite corners 0 and 2, e.g. (0,0) and (100,50) give
			// (50,25).
			drawer.ᜀ((float)angle, new PointF(first.X + (third.X - first.X) * 0.5f, first.Y + (third.Y - first.Y) * 0.5f));
		}
		drawer.ᜀ(points);
	}

	private void UpdateBounds(PointF[] points)
	{
		minX = points[0].X;
		minY = points[0].Y;
		maxX = minX;
		maxY = minY;
		// Exactly four points are read; else-if suffices because min and max both start at point
		// 0.
		for (int i = 0; i < 4; i++)
		{
			PointF point = points[i];
			if (point.X < minX)
			{
				minX = point.X;
			}
			else if (point.X > maxX)
			{
				maxX = point.X;
			}
			if (point.Y < minY)
			{
				minY = point.Y;
			}
			else if (point.Y > maxY)
			{
				maxY = point.Y;
			}
		}
	}
}
