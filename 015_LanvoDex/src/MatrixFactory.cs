/*
 * Builds TransformMatrix objects from a layout's OffsetX, converted with MathUtil.ToDegrees and
 * passed to ahbe. CreateMatrixAt also passes a center point, while CreateMatrix does not.
 */
using System.Drawing;

internal class MatrixFactory
{
    public static TransformMatrix CreateMatrix(ChartElementLayout layout)
    {
        TransformMatrix matrix = new TransformMatrix();
        matrix.ahbe((float)MathUtil.ToDegrees(layout.OffsetX));
        return matrix;
    }

    public static TransformMatrix CreateMatrixAt(ChartElementLayout layout, PointF center)
    {
        TransformMatrix matrix = new TransformMatrix();
        matrix.ahbe((float)MathUtil.ToDegrees(layout.OffsetX), center);
        return matrix;
    }

    public MatrixFactory()
    {
    }
}
