/*
 * Holds a shape's box and converts between the bounds given by callers and the bounds stored on
 * the shape. When the rotation is near 90 or 270 degrees, width and height are swapped around the
 * same center. ApplyNormalizedBounds orders the edges and converts them before ApplyBounds writes
 * them. ReadBounds applies the same swap when reading.
 */
using System;

using WelriTec.Collections;
using WelriTec.Fields.Shape;

internal class ShapeTransform2
{
	internal double Left;

	internal double Top;

	internal double Width;

	internal double Height;

	internal ShapeTransform2(double A_0, double A_1, double A_2, double A_3)
	{
		Left = A_0;
		Top = A_1;
		Width = A_2;
		Height = A_3;
	}

	/// <summary>
	/// Keeps the center fixed: box 0,0 100×40 becomes 30,-30 40×100, and the center stays at
	/// (50,20); applying it twice restores the original box.
	/// </summary>
	internal void SwapDimensions()
	{
		Left += (Width - Height) / 2.0;
		Top += (Height - Width) / 2.0;
		double num = Width;
		Width = Height;
		Height = num;
	}

	/// <summary>
	/// Normalizes the angle into [0,360), so -90 becomes 270 and counts as sideways; the throw is
	/// reached only for a NaN or infinite angle.
	/// </summary>
	internal static bool IsSideways(double angle)
	{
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
		throw new InvalidOperationException(ColumnCollection.DecryptString("", 3));
	}

	/// <summary>
	/// Edges may come in either order; swapping them keeps the width and height non-negative before
	/// conversion to points.
	/// </summary>
	internal static void ApplyNormalizedBounds(ShapeBase shape, double left, double right, double top, double bottom)
	{
		double num;
		if (left > right)
		{
			num = left;
			left = right;
			right = num;
		}
		if (top > bottom)
		{
			num = top;
			top = bottom;
			bottom = num;
		}
		ApplyBounds(shape, UnitConverter.ToPoints(left), UnitConverter.ToPoints(top), UnitConverter.ToPoints(right - left), UnitConverter.ToPoints(bottom - top));
	}

	internal static void ApplyBounds(ShapeBase shape, double left, double top, double width, double height)
	{
		ShapeTransform2 transform = new ShapeTransform2(left, top, width, height);
		if (IsSideways(shape.Rotation))
		{
			transform.SwapDimensions();
		}
		shape.Left = transform.Left;
		shape.Top = transform.Top;
		shape.SetWidth(transform.Width);
		shape.SetHeight(transform.Height);
	}

	internal static ShapeTransform2 ReadBounds(ShapeBase shape)
	{
		ShapeTransform2 transform = new ShapeTransform2(shape.Left, shape.Top, shape.Width, shape.Height);
		if (IsSideways(shape.Rotation))
		{
			transform.SwapDimensions();
		}
		return transform;
	}
}
