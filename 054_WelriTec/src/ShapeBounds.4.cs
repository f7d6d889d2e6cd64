/*
 * Converts a shape's position and size to and from the frame it shows when turned near a quarter
 * turn, where width and height swap about the same center. ApplyOrderedBounds orders the edges,
 * converts them with UnitConverter2 and passes them to ApplyBounds; CaptureBounds reads the shape
 * back through the same swap.
 */
using System;
using WelriTec;
using WelriTec.Fields.Shape;

internal class ShapeBounds
{
	internal double X;

	internal double Y;

	internal double Width;

	internal double Height;

	internal ShapeBounds(double x, double y, double width, double height)
	{
		X = x;
		Y = y;
		Width = width;
		Height = height;
	}

	/// <summary>
	/// Keeps the center: X=0, Y=0, 100 by 40 becomes X=30, Y=-30, 40 by 100, center still (50, 20).
	/// </summary>
	internal void RotateQuarterTurn()
	{
		X += (Width - Height) / 2.0;
		Y += (Height - Width) / 2.0;
		double _ = Width;
		Width = Height;
		Height = _;
	}

	internal static bool IsVerticalRotation(double angle)
	{
		// The C# remainder keeps the sign, so -90 stays -90 and the shift makes it 270; NaN fails
		// every test and throws.
		angle %= 360.0;
		if (angle < 0.0)
		{
			angle += 360.0;
		}
		if (angle >= 315.0)
		{
			return false;
		}
		if (angle < 45.0)
		{
			return false;
		}
		if (angle >= 225.0)
		{
			return true;
		}
		if (angle < 135.0)
		{
			return true;
		}
		if (angle >= 135.0)
		{
			return false;
		}
		throw new InvalidOperationException();
	}

	internal static void ApplyOrderedBounds(ShapeBase shape, double left, double right, double top, double bottom)
	{
		// Swapping keeps the width and height non-negative.
		if (left > right)
		{
			double _ = left;
			left = right;
			right = _;
		}
		if (top > bottom)
		{
			double _ = top;
			top = bottom;
			bottom = _;
		}
		ApplyBounds(shape, UnitConverter2.Convert(left), UnitConverter2.Convert(top), UnitConverter2.Convert(right - left), UnitConverter2.Convert(bottom - top));
	}

	internal static void ApplyBounds(ShapeBase shape, double x, double y, double width, double height)
	{
		ShapeBounds bounds = new ShapeBounds(x, y, width, height);
		if (IsVerticalRotation(shape.Rotation))
		{
			bounds.RotateQuarterTurn();
		}
		shape.Left = bounds.X;
		shape.Top = bounds.Y;
		shape.SetWidth(bounds.Width);
		shape.SetHeight(bounds.Height);
	}

	internal static ShapeBounds CaptureBounds(ShapeBase shape)
	{
		ShapeBounds result = new ShapeBounds(shape.Left, shape.Top, shape.Width, shape.Height);
		if (IsVerticalRotation(shape.Rotation))
		{
			result.RotateQuarterTurn();
		}
		return result;
	}
}
