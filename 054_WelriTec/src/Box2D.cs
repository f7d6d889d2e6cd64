/*
 * Stores a rectangle as an origin plus two extents and converts between a target's stored bounds
 * and the bounds after its rotation. When the target's angle falls in the 45–135 or 225–315 degree
 * bands, the extents are swapped around the same center, so ApplyBounds and CaptureBounds mirror
 * each other. ApplyNormalizedBounds first orders the corner coordinates, so the extents it passes
 * on are never negative.
 */
using System;

internal class Box2D
{
	internal Box2D(double x, double y, double a, double b)
	{
		this.originX = x;
		this.originY = y;
		this.extentA = a;
		this.extentB = b;
	}

	internal void SwapExtents()
	{
		// Shifting the origin by half the extent difference keeps the center fixed: origin (0,0)
		// with extents 100 and 40 becomes origin (30,-30) with extents 40 and 100, and the center
		// stays at (50,20).
		this.originX += (this.extentA - this.extentB) / 2.0;
		this.originY += (this.extentB - this.extentA) / 2.0;
		double extentA = this.extentA;
		this.extentA = this.extentB;
		this.extentB = extentA;
	}

	internal static bool IsVerticalAngle(double angle)
	{
		// In C# the remainder keeps the sign of the dividend, so -90 gives -90 here and 270 after
		// the next step, which counts as vertical.
		angle %= 360.0;
		if (angle < 0.0)
		{
			angle += 360.0;
		}
		if (angle >= 0.0 && angle < 45.0)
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
		if (angle >= 315.0)
		{
			return false;
		}
		// Reached only when the angle is NaN, including an infinite input, because every other
		// value lands in one of the bands above.
		throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 15));
	}

	internal static void ApplyNormalizedBounds(IShapeTarget target, double minX, double maxX, double minY, double maxY)
	{
		bool flag = minX > maxX;
		if (flag)
		{
			double num = minX;
			minX = maxX;
			maxX = num;
		}
		flag = minY > maxY;
		if (flag)
		{
			double num = minY;
			minY = maxY;
			maxY = num;
		}
		Box2D.ApplyBounds(target, UnitConverter.hzr(minX), UnitConverter.hzr(minY), UnitConverter.hzr(maxX - minX), UnitConverter.hzr(maxY - minY));
	}

	internal static void ApplyBounds(IShapeTarget target, double x, double y, double a, double b)
	{
		Box2D box = new Box2D(x, y, a, b);
		bool flag = Box2D.IsVerticalAngle(target.hsy());
		if (flag)
		{
			box.SwapExtents();
		}
		target.__n4fc82b26aecb47d2868c4efb(box.originX);
		target.__nd4735e3a265e16eee03f5971(box.originY);
		target.hqj(box.extentA);
		target.hqk(box.extentB);
	}

	internal static Box2D CaptureBounds(IShapeTarget target)
	{
		Box2D box = new Box2D(target.hrj(), target.hrk(), target.hrn(), target.hro());
		bool flag = Box2D.IsVerticalAngle(target.hsy());
		if (flag)
		{
			box.SwapExtents();
		}
		return box;
	}

	internal double originX;

	internal double originY;

	internal double extentA;

	internal double extentB;
}
