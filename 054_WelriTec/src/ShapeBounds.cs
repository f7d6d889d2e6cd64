/*
 * Converts between a shape's stored position and size and an axis-aligned box, swapping width and
 * height about the same center when the shape's rotation lies near 90 or 270 degrees.
 * SetNormalizedBounds orders corner coordinates, converts twips to points and passes them to
 * ApplyBounds, which writes the shape; ReadBounds reads it back.
 */
using System;
using WelriTec.Fields.Shape;

internal class ShapeBounds
{
    internal double Left;

    internal double Top;

    internal double Width;

    internal double Height;

    internal ShapeBounds(double left, double top, double width, double height)
    {
        this.Left = left;
        this.Top = top;
        this.Width = width;
        this.Height = height;
    }

    /// <summary>
    /// Keeps the center fixed, so a 100x40 box at (0,0) becomes 40x100 at (30,-30), and a second
    /// call restores the original.
    /// </summary>
    internal void Rotate90()
    {
        this.Left += (this.Width - this.Height) / 2.0;
        this.Top += (this.Height - this.Width) / 2.0;
        double num = this.Width;
        this.Width = this.Height;
        this.Height = num;
    }

    internal static bool IsQuarterTurn(double angle)
    {
        // The % result keeps the sign of angle, so -90 becomes 270 below, while a NaN or infinite
        // angle gives NaN and throws.
        double num = angle % 360.0;
        if (num < 0.0)
        {
            num += 360.0;
        }
        if (double.IsNaN(num))
        {
            throw new InvalidOperationException();
        }
        bool result;
        // Only [45,135) and [225,315) count, so 100 and 270 are quarter turns but 135 and 315 are
        // not.
        if (num >= 45.0 && num < 135.0)
        {
            result = true;
        }
        else
        {
            if (num >= 225.0 && num < 315.0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }
        return result;
    }

    internal static void SetNormalizedBounds(ShapeBase shape, double x1, double x2, double y1, double y2)
    {
        // Swapping each pair makes width and height non-negative whatever corner order is passed.
        double num;
        if (x1 > x2)
        {
            num = x1;
            x1 = x2;
            x2 = num;
        }
        if (y1 > y2)
        {
            num = y1;
            y1 = y2;
            y2 = num;
        }
        ShapeBounds.ApplyBounds(shape, UnitConverter.TwipsToPointsExact(x1), UnitConverter.TwipsToPointsExact(y1), UnitConverter.TwipsToPointsExact(x2 - x1), UnitConverter.TwipsToPointsExact(y2 - y1));
    }

    internal static void ApplyBounds(ShapeBase shape, double left, double top, double width, double height)
    {
        ShapeBounds bounds = new ShapeBounds(left, top, width, height);
        // The box is swapped before writing, so a quarter-turned shape receives width and height
        // exchanged about the same center.
        if (ShapeBounds.IsQuarterTurn(shape.Rotation))
        {
            bounds.Rotate90();
        }
        shape.Left = bounds.Left;
        shape.Top = bounds.Top;
        shape.SetWidth(bounds.Width);
        shape.SetHeight(bounds.Height);
    }

    internal static ShapeBounds ReadBounds(ShapeBase shape)
    {
        ShapeBounds bounds;
        // The same swap as ApplyBounds is applied when reading, so the exchange is undone on the
        // way out.
        if (ShapeBounds.IsQuarterTurn(shape.Rotation))
        {
            bounds = new ShapeBounds(shape.Left, shape.Top, shape.Width, shape.Height);
            bounds.Rotate90();
        }
        else
        {
            bounds = new ShapeBounds(shape.Left, shape.Top, shape.Width, shape.Height);
        }
        return bounds;
    }
}
