/*
 * Converts between a given box and the Left, Top and size values held on a ShapeBase. When the
 * shape's rotation is within 45 degrees of 90 or 270, width and height are exchanged around the
 * same centre before the box is written or after it is read. Because that exchange undoes itself,
 * ApplyBounds and ReadBounds reverse each other.
 */
using System;
using WelriTec.Fields.Shape;

internal class Bounds
{
	internal double Left;

	internal double Top;

	internal double Width;

	internal double Height;

	internal Bounds(double left, double top, double width, double height)
	{
		this.Left = left;
		this.Top = top;
		this.Width = width;
		this.Height = height;
	}

	/// <summary>
	/// Exchanges width and height about a fixed centre: 0,0,100,40 becomes 30,-30,40,100, and both
	/// boxes are centred at 50,20. Calling it twice restores the original.
	/// </summary>
	internal void SwapAxes()
	{
		this.Left += (this.Width - this.Height) / 2.0;
		this.Top += (this.Height - this.Width) / 2.0;
		double num = this.Width;
		this.Width = this.Height;
		this.Height = num;
	}

	internal static bool IsSidewaysAngle(double angle)
	{
		// Folds the angle into 0 to 360, so -90 becomes 270 and returns true. NaN or infinity
		// fails every range and reaches the throw.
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
		throw new InvalidOperationException("UnknownEnumeratedRange");
	}

	internal static void NormalizeAndPlace(ShapeBase shape, double x1, double x2, double y1, double y2)
	{
		double num = x1;
		if (x1 > x2)
		{
			x1 = x2;
			x2 = num;
		}
		num = y1;
		if (y1 > y2)
		{
			y1 = y2;
			y2 = num;
		}
		ApplyBounds(shape, v.ᜊ(x1), v.ᜊ(y1), v.ᜊ(x2 - x1), v.ᜊ(y2 - y1));
	}

	internal static void ApplyBounds(ShapeBase shape, double left, double top, double width, double height)
	{
		Bounds bounds = new Bounds(left, top, width, height);
		if (IsSidewaysAngle(shape.Rotation))
		{
			bounds.SwapAxes();
		}
		shape.Left = bounds.Left;
		shape.Top = bounds.Top;
		shape.ᜅ(bounds.Width);
		shape.ᜂ(bounds.Height);
	}

	internal static Bounds ReadBounds(ShapeBase shape)
	{
		Bounds bounds = new Bounds(shape.Left, shape.Top, shape.Width, shape.Height);
		if (IsSidewaysAngle(shape.Rotation))
		{
			bounds.SwapAxes();
		}
		return bounds;
	}
}
