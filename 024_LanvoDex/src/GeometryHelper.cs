/*
 * Builds a new TransformMatrix3 from the context's value passed through MathUtil.ᜄ and narrowed to
 * float, optionally about a given centre point.
 */
using spr༦;
using System.Drawing;

internal class GeometryHelper
{
    // Methods
    public static TransformMatrix3 CreateMatrix(Context context)
    {
        TransformMatrix3 matrix = new TransformMatrix3();
        matrix.ᜀ((float) MathUtil.ᜄ(context.ᜅ()));
        return matrix;
    }

    public static TransformMatrix3 CreateMatrixAt(Context context, PointF center)
    {
        TransformMatrix3 matrix = new TransformMatrix3();
        matrix.ᜀ((float) MathUtil.ᜄ(context.ᜅ()), center);
        return matrix;
    }
}
