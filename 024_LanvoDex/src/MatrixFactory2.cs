/*
 * Each static method builds a fresh TransformMatrix2 and calls alhg or alhe on it. The value
 * passed is the context's alae value, run through MathUtil2.ajqx and cast to float. CreateScaleAt
 * also passes a point.
 */
using System.Drawing;

internal class MatrixFactory2
{
	public static TransformMatrix2 CreateScale(StyleContext context)
	{
		TransformMatrix2 matrix = new TransformMatrix2();
		matrix.alhg((float)MathUtil2.ajqx(context.alae()));
		return matrix;
	}

	public static TransformMatrix2 CreateScaleAt(StyleContext context, PointF point)
	{
		TransformMatrix2 matrix = new TransformMatrix2();
		matrix.alhe((float)MathUtil2.ajqx(context.alae()), point);
		return matrix;
	}

	public MatrixFactory2()
	{
	}
}
