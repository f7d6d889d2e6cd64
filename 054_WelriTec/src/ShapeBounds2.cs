using System;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

/// <summary>
/// Holds the position and size of a rectangle and applies them to a ShapeBase.
/// </summary>
internal class ShapeBounds2
{
    /// <summary>
    /// Value of left of rectangle.
    /// </summary>
    internal double Left;
    /// <summary>
    /// Value of top of rectangle.
    /// </summary>
    internal double Top;
    /// <summary>
    /// Value of width of rectangle.
    /// </summary>
    internal double Width;
    /// <summary>
    /// Value of height of rectangle.
    /// </summary>
    internal double Height;
    /// <summary>
    /// Creates a new instance of ShapeBounds2 using the specified left, top, width and height values.
    /// </summary>
    /// <param name="left">Left value of rectangle.</param>
    /// <param name="top">Top value of rectangle.</param>
    /// <param name="width">Width value of rectangle.</param>
    /// <param name="height">Height value of rectangle.</param>
    internal ShapeBounds2(double left, double top, double width, double height)
    {
        Left = left;
        Top = top;
        Width = width;
        Height = height;
    }

    /// <summary>
    /// Swaps width and height of rectangle.
    /// </summary>
    internal void Rotate90()
    {
        Left = Left + (Width - Height) / 2;
        Top = Top + (Height - Width) / 2;

        double temp = Width;
        Width = Height;
        Height = temp;
    }

    /// <summary>
    /// Defines whether to swap width and height (based on angle value).
    /// </summary>
    /// <param name="angle">Rotation angle.</param>
    /// <returns>True, if need to swap coordinates.</returns>
    internal static bool IsVerticalRotation(double angle)
    {
        // Convert angle to range 0 .. 360.
        angle = angle % 360;
        if (angle < 0)
            angle = angle + 360;
        if ((angle >= 45f && angle < 135) || (angle >= 225f && angle < 315f))
        {
            return true;
        }
        else if ((angle >= 0 && angle < 45f) || (angle >= 135 && angle < 225f)
                || (angle >= 315f && angle < 360f))
        {
            return false;
        }
        throw new System.InvalidOperationException("");
    }

    /// <summary>
    /// Sets size and position of specified ShapeBase.
    /// </summary>
    /// <param name="shape">ShapeBase to be set of rectangle.</param>
    /// <param name="aX">Left of rectangle.</param>
    /// <param name="aX2">Right of rectangle.</param>
    /// <param name="aY">Top of rectangle.</param>
    /// <param name="aY2">Bottom of rectangle.</param>
    internal static void SetNormalizedBounds(ShapeBase shape, double aX, double aX2, double aY, double aY2)
    {
        if (aX > aX2)
        {
            double sw = aX;
            aX = aX2;
            aX2 = sw;
        }
        if (aY > aY2)
        {
            double sw = aY;
            aY = aY2;
            aY2 = sw;
        }
        ApplyBounds(shape, UnitConverter2.abno(aX), UnitConverter2.abno(aY), UnitConverter2.abno(aX2 - aX), UnitConverter2.abno(aY2 - aY));
    }

    /// <summary>
    /// Sets size and position of specified ShapeBase.
    /// If need -- swaps width and height of rectangle.
    /// </summary>
    /// <param name="shape">ShapeBase to be set of rectangle.</param>
    /// <param name="left">Left of rectangle.</param>
    /// <param name="top">Top of rectangle.</param>
    /// <param name="width">Width of rectangle.</param>
    /// <param name="height">Height of rectangle.</param>
    internal static void ApplyBounds(ShapeBase shape, double left, double top, double width, double height)
    {
        ShapeBounds2 coords = new ShapeBounds2(left, top, width, height);
        if (ShapeBounds2.IsVerticalRotation(shape.Rotation))
        {
            coords.Rotate90();
        }
        shape.Left = coords.Left;
        shape.Top = coords.Top;
        shape.uo(coords.Width);
        shape.up(coords.Height);
    }

    /// <summary>
    /// Gets the rectangle coordinates of the specified ShapeBase.
    /// </summary>
    /// <param name="param">ShapeBase to be compute new rectangle coordinates.</param>
    /// <returns>Computed rectangle coordinates.</returns>
    internal static ShapeBounds2 CaptureBounds(ShapeBase param)
    {
        ShapeBounds2 result;

        if (param.ShapeType == ShapeType.Image || param.ShapeType == ShapeType.OleObject)
        {
            DocPicture picture = (param as ShapeObject).ImageData;
            double newWidth = param.Width * (picture.WidthScale / 100f);
            double newHeight = param.Height * (picture.HeightScale / 100f);
            result = new ShapeBounds2(param.Left, param.Top, newWidth, newHeight);
        }
        else
        {
            result = new ShapeBounds2(param.Left, param.Top, param.Width, param.Height);
        }

        if (ShapeBounds2.IsVerticalRotation(param.Rotation))
        {
            result.Rotate90();
        }
        return result;
    }
}
