/// <summary>
/// Holds a rectangle as an origin plus two spans and moves it between caller coordinates and a
/// ShapeObject2. DrawNormalizedRect orders the edges, BuildRectPath writes the values into the
/// shape, and ReadRect reads them back. Both of the last two turn the rectangle a quarter turn when
/// the shape's esa() angle falls in the sweep.
/// </summary>
internal class RectGeometry
{
	internal double originX;

	internal double originY;

	internal double spanA;

	internal double spanB;

	internal RectGeometry(double x, double y, double width, double height)
	{
		originX = x;
		originY = y;
		spanA = width;
		spanB = height;
	}

	/// <summary>
	/// Swaps the spans but keeps the centre fixed: for origin (0,0) and spans 10 by 4 the origin
	/// becomes (3,-3) and the spans 4 by 10, and the centre stays at (5,2). A second call restores
	/// the first values.
	/// </summary>
	internal void Rotate()
	{
		originX += (spanA - spanB) / 2.0;
		originY += (spanB - spanA) / 2.0;
		double num = spanA;
		spanA = spanB;
		spanB = num;
	}

	/// <summary>
	/// Brings the angle into [0,360), so -90 becomes 270. Returns true only for [45,135) and
	/// [225,315). A NaN angle fails every test and reaches the throw.
	/// </summary>
	internal static bool IsAngleInSweep(double angle)
	{
		angle %= 360.0;
		if (angle < 0.0)
		{
			angle += 360.0;
		}
		if (angle < 45.0 || angle >= 315.0)
		{
			return false;
		}
		if (angle >= 45.0 && angle < 135.0)
		{
			return true;
		}
		if (angle >= 135.0 && angle < 225.0)
		{
			return false;
		}
		if (angle >= 225.0 && angle < 315.0)
		{
			return true;
		}
		throw new System.InvalidOperationException("Internal program error");
	}

	internal static void DrawNormalizedRect(ShapeObject2 shape, double left, double right, double top, double bottom)
	{
		// Swapping reversed edges keeps the width and height passed on non-negative.
		if (left > right)
		{
			double num = left;
			left = right;
			right = num;
		}
		if (top > bottom)
		{
			double num = top;
			top = bottom;
			bottom = num;
		}
		BuildRectPath(shape, SizeCalculator.frx(left), SizeCalculator.frx(top), SizeCalculator.frx(right - left), SizeCalculator.frx(bottom - top));
	}

	internal static void BuildRectPath(ShapeObject2 shape, double x, double y, double width, double height)
	{
		RectGeometry rect = new RectGeometry(x, y, width, height);
		if (IsAngleInSweep(shape.esa()))
		{
			rect.Rotate();
		}
		shape.__n7902699be42c8a8e46fbbb45(rect.originX);
		shape.eqk(rect.originY);
		shape.epl(rect.spanA);
		shape.epj(rect.spanB);
	}

	/// <summary>
	/// Applies the same rotation test as BuildRectPath to the four values read from the shape.
	/// </summary>
	internal static RectGeometry ReadRect(ShapeObject2 shape)
	{
		RectGeometry rect = new RectGeometry(shape.eqi(), shape.eqj(), shape.eqn(), shape.eqp());
		if (IsAngleInSweep(shape.esa()))
		{
			rect.Rotate();
		}
		return rect;
	}
}
