/*
 * Computes the axis-aligned rectangle a shape occupies after rotation, including the width of its
 * line or text-box borders. Calculate makes a fresh instance for each call because ComputeBounds
 * leaves the extents in its fields. GetCorners builds four corner points, ApplyRotation turns them
 * about their centre by the shape's rotation, and UpdateExtents reduces them to minimum and
 * maximum coordinates. Group shapes rotate their own size inside GetCorners and combine it with
 * the node's bounds, so ComputeBounds does not rotate them a second time.
 */
using System.Drawing;
using WelriTec.Fields.Shape;

internal class ShapeBoundsCalculator
{
	private float minX;
	private float maxX;
	private float minY;
	private float maxY;

	internal static RectangleF Calculate(LayoutCursor cursor, GeometryNode node)
	{
		ShapeBoundsCalculator obj = new ShapeBoundsCalculator();
		return obj.ComputeBounds(cursor, node);
	}

	private RectangleF ComputeBounds(LayoutCursor cursor, GeometryNode node)
	{
		PointF[] points = GetCorners(cursor, node);
		if (cursor.GetShape().GetShapeType() != ShapeType.Group)
		{
			ApplyRotation(cursor, points);
		}
		UpdateExtents(points);
		return new RectangleF(minX, minY, maxX - minX, maxY - minY);
	}

	private static PointF[] GetCorners(LayoutCursor cursor, GeometryNode node)
	{
		// For a group, the result is the box around both the node's bounds and the rotated shape
		// size, returned as corner points without any stroke widening.
		if (cursor.GetShape().GetShapeType() == ShapeType.Group)
		{
			RectangleF nodeBounds = GetNodeBounds(node);
			PointF[] shapePoints = GeometryHelper.ToPoints(GetShapeSize(cursor));
			ApplyRotation(cursor, shapePoints);
			RectangleF groupBounds;
			// An empty node box falls back to the rotated shape size.
			if (nodeBounds == RectangleF.Empty)
			{
				groupBounds = GeometryHelper.GetBounds(shapePoints);
			}
			else
			{
				groupBounds = GeometryHelper.Combine(nodeBounds, GeometryHelper.GetBounds(shapePoints));
			}
			return GeometryHelper.ToPoints(groupBounds);
		}
		RectangleF rectangleF = GetShapeSize(cursor);
		ShapeObject2 shape = (ShapeObject2)cursor.GetShape();
		float left = rectangleF.Left;
		float top = rectangleF.Top;
		float right = rectangleF.Right;
		float bottom = rectangleF.Bottom;
		float topWidth = 0f;
		float bottomWidth = 0f;
		float leftWidth = 0f;
		float rightWidth = 0f;
		LineFormat lineFormat = shape.GetLineFormat();
		bool isTextBox = ShapeMath.IsTextBox(shape);
		// A visible line sets all four edges to its weight and takes precedence. A text box's own
		// borders count only when no line is visible, and each side counts only if its border is
		// visible and the cursor does not suppress that side. Any other shape without a visible
		// line keeps zero widths.
		if (lineFormat.IsVisible())
		{
			topWidth = (float)lineFormat.GetWeight();
			bottomWidth = topWidth;
			leftWidth = topWidth;
			rightWidth = topWidth;
		}
		else if (isTextBox)
		{
			FrameBorders borders = shape.GetTextFrame().GetBorders();
			BorderEdge topBorder = borders.GetBorder(BorderType.Top);
			BorderEdge leftBorder = borders.GetBorder(BorderType.Left);
			BorderEdge rightBorder = borders.GetBorder(BorderType.Right);
			BorderEdge bottomBorder = borders.GetBorder(BorderType.Bottom);
			topWidth = (topBorder.IsVisible() && !cursor.IsTopSuppressed()) ? topBorder.GetWidth() : 0f;
			bottomWidth = (bottomBorder.IsVisible() && !cursor.IsBottomSuppressed()) ? bottomBorder.GetWidth() : 0f;
			leftWidth = (leftBorder.IsVisible() && !cursor.IsLeftSuppressed()) ? leftBorder.GetWidth() : 0f;
			rightWidth = (rightBorder.IsVisible() && !cursor.IsRightSuppressed()) ? rightBorder.GetWidth() : 0f;
		}
		// A text box's line or borders lie wholly outside the frame, while another shape's line is
		// centred on the edge, so only half widens it: a 2-point line moves each edge by 1.
		float factor = isTextBox ? 1f : 0.5f;
		left -= leftWidth * factor;
		top -= topWidth * factor;
		right += rightWidth * factor;
		bottom += bottomWidth * factor;
		PointF[] array3 = new PointF[4]
		{
			new PointF(left, top),
			new PointF(right, top),
			new PointF(right, bottom),
			new PointF(left, bottom)
		};
		return array3;
	}

	private static RectangleF GetNodeBounds(GeometryNode node)
	{
		BoundsCalculator obj = new BoundsCalculator();
		return obj.GetBounds((IGraphicsNode)node);
	}

	private static RectangleF GetShapeSize(LayoutCursor cursor)
	{
		float width;
		float height;
		// SizeF.IsEmpty is true only when width and height are both zero. A cursor size is passed
		// through the shape's TransformBounds at the origin; otherwise the shape's own size is
		// used. Either way the rectangle starts at (0, 0).
		if (!cursor.GetSize().IsEmpty)
		{
			DrawingShape drawingShape = cursor.GetShape();
			float num = 0f;
			float num2 = 0f;
			SizeF val = cursor.GetSize();
			float width2 = val.Width;
			float height2 = cursor.GetSize().Height;
			RectangleF rectangleF = drawingShape.TransformBounds(new RectangleF(num, num2, width2, height2));
			width = rectangleF.Width;
			height = rectangleF.Height;
		}
		else
		{
			SizeF val;
			val = cursor.GetShape().GetSize();
			width = val.Width;
			height = val.Height;
		}
		return new RectangleF(0f, 0f, width, height);
	}

	private static void ApplyRotation(LayoutCursor cursor, PointF[] points)
	{
		TransformMatrix matrix = new TransformMatrix();
		double num = cursor.GetShape().GetRotation();
		PointF val = points[0];
		float x = val.X;
		val = points[0];
		float y = val.Y;
		val = points[2];
		float x2 = val.X;
		val = points[2];
		// Points 0 and 2 serve as opposite corners, so corners (0, 0) and (100, 50) give a centre
		// of (50, 25).
		PointF center = new PointF(x + (x2 - x) * 0.5f, y + (val.Y - y) * 0.5f);
		if (num != 0.0)
		{
			matrix.RotateAt((float)num, center);
		}
		matrix.TransformPoints(points);
	}

	private void UpdateExtents(PointF[] points)
	{
		minX = points[0].X;
		minY = points[0].Y;
		maxX = minX;
		maxY = minY;
		// Seeded from the first point, so min and max start equal and the else branches cannot
		// miss a value; only the first four points are read.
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
