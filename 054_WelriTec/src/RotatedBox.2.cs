/*
 * Converts between a shape's Left, Top, Width and Height and the box it covers, exchanging width
 * and height for angles near 90 or 270 degrees. IsSwappedAngle decides when to swap, and
 * ApplyBounds and ReadBounds apply the swap around the centre in each direction. NormalizeBounds
 * orders two corners and converts them through UnitConverter.efu first.
 */
using System;
using WelriTec.Collections;
using WelriTec.Fields.Shape;

internal class RotatedBox
{
    internal double Left;
    internal double Top;
    internal double Width;
    internal double Height;

    internal RotatedBox(double left, double top, double width, double height)
    {
        Left = left;
        Top = top;
        Width = width;
        Height = height;
    }

    internal void SwapSizeAroundCenter()
    {
        // Keeps the centre fixed and undoes itself when applied twice: 0, 0 with size 100 by 40
        // becomes 30, -30 with size 40 by 100, and the centre stays at 50, 20.
        Left += (Width - Height) / 2d;
        Top += (Height - Width) / 2d;
        double oldWidth = Width;
        Width = Height;
        Height = oldWidth;
    }

    internal static bool IsSwappedAngle(double angle)
    {
        // In C# the % operator keeps the sign, so -90 becomes 270 after 360 is added. Only a NaN
        // angle, including one produced by infinity % 360, reaches the exception.
        angle %= 360d;
        if (angle < 0d)
        {
            angle += 360d;
        }
        if (angle >= 0d && angle < 45d)
        {
            return false;
        }
        if (angle >= 45d && angle < 135d)
        {
            return true;
        }
        if (angle >= 135d && angle < 225d)
        {
            return false;
        }
        if (angle >= 225d && angle < 315d)
        {
            return true;
        }
        if (angle >= 315d)
        {
            return false;
        }
        throw new InvalidOperationException(ColumnCollection.b("", 16));
    }

    internal static void NormalizeBounds(ShapeBase shape, double x1, double x2, double y1, double y2)
    {
        double swap;
        // The swaps let the corners arrive in either order, so x1 5 and x2 2 give a left of 2 and
        // a width of 3.
        if (x1 > x2)
        {
            swap = x1;
            x1 = x2;
            x2 = swap;
        }
        if (y1 > y2)
        {
            swap = y1;
            y1 = y2;
            y2 = swap;
        }
        ApplyBounds(shape, UnitConverter.efu(x1), UnitConverter.efu(y1), UnitConverter.efu(x2 - x1), UnitConverter.efu(y2 - y1));
    }

    internal static void ApplyBounds(ShapeBase shape, double left, double top, double width, double height)
    {
        RotatedBox box = new RotatedBox(left, top, width, height);
        if (IsSwappedAngle(shape.Rotation))
        {
            box.SwapSizeAroundCenter();
        }
        shape.Left = box.Left;
        shape.Top = box.Top;
        shape.xj(box.Width);
        shape.xk(box.Height);
    }

    internal static RotatedBox ReadBounds(ShapeBase shape)
    {
        RotatedBox box = new RotatedBox(shape.Left, shape.Top, shape.Width, shape.Height);
        if (IsSwappedAngle(shape.Rotation))
        {
            box.SwapSizeAroundCenter();
        }
        return box;
    }
}
