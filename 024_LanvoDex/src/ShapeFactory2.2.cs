/*
 * Builds affine matrices that rotate by a shape's normalized rotation, CreateWidth about the
 * origin and CreateOffset about a given center point.
 */
using System;

internal class ShapeFactory2
{
    public static AffineMatrix3 CreateWidth(Shape2 shape)
    {
        AffineMatrix3 matrix = new AffineMatrix3();
        matrix.Rotate((float)AngleMath.Normalize(shape.Rotation()));
        return matrix;
    }

    public static AffineMatrix3 CreateOffset(Shape2 shape, System.Drawing.PointF center)
    {
        AffineMatrix3 matrix = new AffineMatrix3();
        matrix.RotateAt((float)AngleMath.Normalize(shape.Rotation()), center);
        return matrix;
    }
}
