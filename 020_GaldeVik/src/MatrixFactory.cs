/// <summary>
/// Holds a 3x3 projective transform and maps points through it in place. FromQuadMapping builds the
/// matrix that takes the first four corners to the second four. QuadToSquare uses the adjoint of
/// SquareToQuad instead of a true inverse, because Transform divides by m13*x + m23*y + m33 and any
/// overall scale cancels. Transform reads the array as x,y pairs, so its length must be even.
/// SquareToQuad takes an affine shortcut when y3 equals y2 and y0 equals y1; corners
/// (0,0),(1,0),(1,1),(0,1) yield the identity. The constructor takes its values in column order,
/// starting with m11, m21, m31.
/// </summary>
internal class MatrixFactory : Filter
{
    private float m11;
    private float m12;
    private float m13;
    private float m21;
    private float m22;
    private float m23;
    private float m31;
    private float m32;
    private float m33;

    internal MatrixFactory(float m11, float m21, float m31, float m12, float m22, float m32, float m13, float m23, float m33)
    {
        this.m11 = m11;
        this.m12 = m12;
        this.m13 = m13;
        this.m21 = m21;
        this.m22 = m22;
        this.m23 = m23;
        this.m31 = m31;
        this.m32 = m32;
        this.m33 = m33;
    }

    internal static MatrixFactory FromQuadMapping(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3, float u0, float v0, float u1, float v1, float u2, float v2, float u3, float v3)
    {
        MatrixFactory a = QuadToSquare(x0, y0, x1, y1, x2, y2, x3, y3);
        MatrixFactory b = SquareToQuad(u0, v0, u1, v1, u2, v2, u3, v3);
        return b.Multiply(a);
    }

    internal override void Transform(float[] points)
    {
        int length = points.Length;
        float c11 = m11;
        float c12 = m12;
        float c13 = m13;
        float c21 = m21;
        float c22 = m22;
        float c23 = m23;
        float c31 = m31;
        float c32 = m32;
        float c33 = m33;
        for (int i = 0; i < length; i += 2)
        {
            float x = points[i];
            float y = points[i + 1];
            float denominator = c13 * x + c23 * y + c33;
            points[i] = (c11 * x + c21 * y + c31) / denominator;
            points[i + 1] = (c12 * x + c22 * y + c32) / denominator;
        }
    }

    private static MatrixFactory SquareToQuad(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
    {
        float dy2 = y3 - y2;
        float dy3 = y0 - y1 + y2 - y3;
        if (dy2 == 0f && dy3 == 0f)
        {
            return new MatrixFactory(x1 - x0, x2 - x1, x0, y1 - y0, y2 - y1, y0, 0f, 0f, 1f);
        }
        float dx1 = x1 - x2;
        float dx2 = x3 - x2;
        float dx3 = x0 - x1 + x2 - x3;
        float dy1 = y1 - y2;
        float denominator = dx1 * dy2 - dx2 * dy1;
        float a13 = (dx3 * dy2 - dx2 * dy3) / denominator;
        float a23 = (dx1 * dy3 - dx3 * dy1) / denominator;
        return new MatrixFactory(x1 - x0 + a13 * x1, x3 - x0 + a23 * x3, x0, y1 - y0 + a13 * y1, y3 - y0 + a23 * y3, y0, a13, a23, 1f);
    }

    private static MatrixFactory QuadToSquare(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
    {
        return SquareToQuad(x0, y0, x1, y1, x2, y2, x3, y3).Adjoint();
    }

    private MatrixFactory Adjoint()
    {
        return new MatrixFactory(m22 * m33 - m23 * m32, m23 * m31 - m21 * m33, m21 * m32 - m22 * m31, m13 * m32 - m12 * m33, m11 * m33 - m13 * m31, m12 * m31 - m11 * m32, m12 * m23 - m13 * m22, m13 * m21 - m11 * m23, m11 * m22 - m12 * m21);
    }

    private MatrixFactory Multiply(MatrixFactory other)
    {
        return new MatrixFactory(m11 * other.m11 + m21 * other.m12 + m31 * other.m13, m11 * other.m21 + m21 * other.m22 + m31 * other.m23, m11 * other.m31 + m21 * other.m32 + m31 * other.m33, m12 * other.m11 + m22 * other.m12 + m32 * other.m13, m12 * other.m21 + m22 * other.m22 + m32 * other.m23, m12 * other.m31 + m22 * other.m32 + m32 * other.m33, m13 * other.m11 + m23 * other.m12 + m33 * other.m13, m13 * other.m21 + m23 * other.m22 + m33 * other.m23, m13 * other.m31 + m23 * other.m32 + m33 * other.m33);
    }
}
