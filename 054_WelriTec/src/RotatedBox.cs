/*
 * Moves a shape's box to and from a form with width and height swapped about its center when the
 * shape's rotation is sideways. ApplyNormalized orders the edges before ApplyTo, and ApplyTo and
 * FromShape share the IsSideways test and the swap.
 */
using WelriTec;
using WelriTec.Fields.Shape;

internal class RotatedBox
{
    internal double X;
    internal double Y;
    internal double Width;
    internal double Height;
    internal RotatedBox(double x, double y, double width, double height)
    {
        X = x;
        Y = y;
        Width = width;
        Height = height;
    }
    /// <summary>
    /// The swap keeps the center fixed. A box at (0,0) sized 100 by 40 becomes (30,-30) sized 40 by
    /// 100, both centered at (50,20). Applying it twice restores the original box.
    /// </summary>
    internal void Rotate()
    {
        X += (Width - Height) / 2.0;
        Y += (Height - Width) / 2.0;
        double width = Width;
        Width = Height;
        Height = width;
    }
    /// <summary>
    /// Folds the angle into [0, 360) and returns true for the quarter turns around 90 and 270
    /// degrees. For example, -100 becomes 260 and is sideways, while 315 is not.
    /// </summary>
    internal static bool IsSideways( double angle)
    {
        int messageKey = 18;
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
        // This is reached only for NaN or infinite angles, because every finite angle falls in one
        // of the ranges above.
        throw new System.InvalidOperationException( BookmarkStart.b( "", messageKey));
    }
    internal static void ApplyNormalized(
        WelriTec.Fields.Shape.ShapeBase shape, double left, double right, 
        double top, double bottom)
    {
        // Ordering the edges makes the extents non-negative. For example, left 50 and right 10
        // give left 10 and width 40 before conversion.
        double swap;
        if (left > right)
        {
            swap = left;
            left = right;
            right = swap;
        }
        if (top > bottom)
        {
            swap = top;
            top = bottom;
            bottom = swap;
        }
        ApplyTo( shape, sprᬰ.TwentiethPointsValue( left), sprᬰ.TwentiethPointsValue( top), sprᬰ.TwentiethPointsValue( right - left), sprᬰ.TwentiethPointsValue( bottom - top));
    }
    internal static void ApplyTo(
        WelriTec.Fields.Shape.ShapeBase shape, double x, double y, 
        double width, double height)
    {
        RotatedBox box = new RotatedBox( x, y, width, height);
        if (IsSideways( shape.Rotation))
        {
            box.Rotate();
        }
        shape.Left = box.X;
        shape.Top = box.Y;
        shape.ᜁ( box.Width);
        shape.ᜀ( box.Height);
    }
    internal static RotatedBox FromShape(WelriTec.Fields.Shape.ShapeBase shape)
    {
        RotatedBox box = new RotatedBox( shape.Left, shape.Top, shape.Width, shape.Height);
        if (IsSideways( shape.Rotation))
        {
            box.Rotate();
        }
        return box;
    }
}
