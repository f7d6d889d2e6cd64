using System;
using System.Drawing;

internal class Matrix2
{
    const int TypeIdentity = 0, TypeTranslation = 1, TypeScale = 2, TypeRotation = 1<<2, TypePerspective = 1<<3, TypeProjective = 1<<4;

    float m11, m21, m31, m41;
    float m12, m22, m32, m42;
    float m13, m23, m33, m43;
    float m14, m24, m34, m44;
    int matrixType;

    /// <summary>
    /// Initializes a new instance of the Matrix class as the identity matrix.
    /// </summary>
    public Matrix2()
    {
        m11 = m22 = m33 = m44 = 1;
    }

    /// <summary>
    /// Initializes a new instance of the Matrix class with the specified elements.
    /// </summary>
    /// <param name="m11">The value in the first row and first column of the new Matrix.</param>
    /// <param name="m12">The value in the first row and second column of the new Matrix.</param>
    /// <param name="m13">The value in the first row and third column of the new Matrix.</param>
    /// <param name="m14">The value in the first row and fourth column of the new Matrix.</param>
    /// <param name="m21">The value in the second row and first column of the new Matrix.</param>
    /// <param name="m22">The value in the second row and second column of the new Matrix.</param>
    /// <param name="m23">The value in the second row and third column of the new Matrix.</param>
    /// <param name="m24">The value in the second row and fourth column of the new Matrix.</param>
    /// <param name="m31">The value in the third row and first column of the new Matrix.</param>
    /// <param name="m32">The value in the third row and second column of the new Matrix.</param>
    /// <param name="m33">The value in the third row and third column of the new Matrix.</param>
    /// <param name="m34">The value in the third row and fourth column of the new Matrix.</param>
    /// <param name="m41">The value in the fourth row and first column of the new Matrix.</param>
    /// <param name="m42">The value in the fourth row and second column of the new Matrix.</param>
    /// <param name="m43">The value in the fourth row and third column of the new Matrix.</param>
    /// <param name="m44">The value in the fourth row and fourth column of the new Matrix.</param>
    public Matrix2(float m11, float m12, float m13, float m14,
                 float m21, float m22, float m23, float m24,
                 float m31, float m32, float m33, float m34,
                 float m41, float m42, float m43, float m44)
    {
        this.m11 = m11; this.m12 = m12; this.m13 = m13; this.m14 = m14;
        this.m21 = m21; this.m22 = m22; this.m23 = m23; this.m24 = m24;
        this.m31 = m31; this.m32 = m32; this.m33 = m33; this.m34 = m34;
        this.m41 = m41; this.m42 = m42; this.m43 = m43; this.m44 = m44;
        UpdateMatrixType();
    }

    public static Matrix2 CreateOffset(PointElement point, PointF offset)
    {
        float x = offset.X + point.jis();
        float y = offset.Y + point.jit();
        float d = 1.0f / point.jiv();

        return new Matrix2(
            1,
            0,
            0,
            0,

            0,
            1,
            0,
            0,

            x * d,
            y * d,
            0,
            d,

            0,
            0,
            0,
            1
        );
    }

    public static Matrix2 CreateRotation(float angle)
    {
        float radians = (float)(Math.PI - MathUtil2.ajqw(angle));

        float d = (float)Math.Cos(radians) / 2;
        float e = (float)Math.Sin(radians) / 2;

        return new Matrix2(
            1,
            0,
            0,
            0,

            0,
            1,
            0,
            0,

            d,
            e,
            0,
            0,

            0,
            0,
            0,
            1
        );
    }

    public void Translate(float x, float y, float z)
    {
        if ((matrixType & TypeTranslation) == TypeTranslation)
        {
            m41 += x;
            m42 += y;
            m43 += z;
        }
        else
        {
            m41 = x;
            m42 = y;
            m43 = z;
            matrixType |= TypeTranslation;
        }
    }

    public void RotateXY(float angleX, float angleY)
    {
        if (angleY != 0)
            RotateAroundY(angleY);

        if (angleX != 0)
            RotateAroundX(angleX);
    }

    /// <summary>
    /// 逆时针旋转角度
    /// </summary>
    /// <param name="angle">角度</param>
    private void RotateAroundX(float angle)
    {
        float first, second;
        double radians, mSin, mCos;

        radians = MathUtil2.ajqw(angle);
        mSin = Math.Sin(radians);
        mCos = Math.Cos(radians);

        if (mCos == 1)
            return;

        first = m12;
        second = m13;
        m12 = (float)(mCos * first - mSin * second);
        m13 = (float)(mSin * first + mCos * second);

        first = m22;
        second = m23;
        m22 = (float)(mCos * first - mSin * second);
        m23 = (float)(mSin * first + mCos * second);

        first = m32;
        second = m33;
        m32 = (float)(mCos * first - mSin * second);
        m33 = (float)(mSin * first + mCos * second);

        first = m42;
        second = m43;
        m42 = (float)(mCos * first - mSin * second);
        m43 = (float)(mSin * first + mCos * second);

        UpdateMatrixType();
    }

    private void RotateAroundY(float angle)
    {
        float first, second;
        double radians, mSin, mCos;

        radians = MathUtil2.ajqw(angle);
        mSin = Math.Sin(radians);
        mCos = Math.Cos(radians);

        if (mCos == 1)
            return;

        first = m11;
        second = m13;
        m11 = (float)(mCos * first + mSin * second);
        m13 = (float)(-mSin * first + mCos * second);

        first = m21;
        second = m23;
        m21 = (float)(mCos * first + mSin * second);
        m23 = (float)(-mSin * first + mCos * second);

        first = m31;
        second = m33;
        m31 = (float)(mCos * first + mSin * second);
        m33 = (float)(-mSin * first + mCos * second);

        first = m41;
        second = m43;
        m41 = (float)(mCos * first + mSin * second);
        m43 = (float)(-mSin * first + mCos * second);

        UpdateMatrixType();
    }

    /// <summary>
    /// Multiplies all the elements in an array of Point structures by the matrix.
    /// </summary>
    /// <param name="pts">The points to transform.</param>
    /// <param name="start">The starting index of the array to transform.</param>
    /// <param name="count">The number of points to transform.</param>
    public void TransformPoints(PointElement[] pts, int start, int count)
    {
        int end = start + count;
        if (end > pts.Length)
            end = pts.Length;

        for (int i = start; i < end; i++)
        {
            pts[i] = TransformPoint(pts[i]);
        }
    }

    public PointElement TransformPoint(PointElement point)
    {
        PointElement p = new PointElement(point.jis(), point.jit(), point.jiv());
        int mtxType = matrixType;
        float x = p.jis();
        float y = p.jit();
        float z = p.jiv();
        float w;

        if ((mtxType & (TypePerspective | TypeProjective)) == 0)
            w = 1f;
        else
            w = x * m14 + y * m24 + z * m34 + m44;

        if (w == 0f)
            return new PointElement(x, y, z);

        switch (mtxType & (TypeTranslation | TypeScale | TypeRotation))
        {
            case 0:
            {
                break;
            }

            case 1:
            {
                p = new PointElement(
                    x + m41,
                    y + m42,
                    z + m43
                );
                break;
            }

            case 2:
            {
                p = new PointElement(
                    x * m11,
                    y * m22,
                    z * m33
                );
                break;
            }

            case 3:
            {
                p = new PointElement(
                    x * m11 + m41,
                    y * m22 + m42,
                    z * m33 + m43);
                break;
            }

            case 4:
            {
                p = new PointElement(
                    y * m21 + z * m31,
                    x * m12 + z * m32,
                    x * m13 + y * m23
                );
                break;
            }

            case 5:
            {
                p = new PointElement(
                    y * m21 + z * m31 + m41,
                    x * m12 + z * m32 + m42,
                    x * m13 + y * m23 + m43);
                break;
            }

            case 6:
            {
                p = new PointElement(
                    x * m11 + y * m21 + z * m31,
                    x * m12 + y * m22 + z * m32,
                    x * m13 + y * m23 + z * m33
                );
                break;
            }

            case 7:
            {
                p = new PointElement(
                    x * m11 + y * m21 + z * m31 + m41,
                    x * m12 + y * m22 + z * m32 + m42,
                    x * m13 + y * m23 + z * m33 + m43
                );
                break;
            }
        }

        p.jit(p.jis() / w);
        p.jiu(p.jit() / w);
        p.jis(p.jiv() / w);
        return p;
    }

    /// <summary>
    /// Multiplies all the elements in an array of Point structures by the matrix.
    /// </summary>
    /// <param name="pts">The points to transform.</param>
    public void TransformAllPoints(PointElement[] pts)
    {
        TransformPoints(
            pts, 0, pts.Length);
    }

    /// <summary>
    /// 追加设置
    /// </summary>
    /// <param name="matrix">matrix</param>
    public void Multiply(Matrix2 matrix)
    {
        if (matrix == null)
            return;

        int mtxType = matrixType;
        int matrixInputType = matrix.matrixType;

        float o11 = matrix.m11;
        float o21 = matrix.m21;
        float o31 = matrix.m31;
        float o41 = matrix.m41;

        float o12 = matrix.m12;
        float o22 = matrix.m22;
        float o32 = matrix.m32;
        float o42 = matrix.m42;

        float o13 = matrix.m13;
        float o23 = matrix.m23;
        float o33 = matrix.m33;
        float o43 = matrix.m43;

        float o14 = matrix.m14;
        float o24 = matrix.m24;
        float o34 = matrix.m34;
        float o44 = matrix.m44;

        float a, b, c, d;

        if ((mtxType & (TypeTranslation | TypeProjective)) == 0)
        {
            m41 = o41;
            m42 = o42;
            m43 = o43;
            m44 = o44;
        }
        else
        {
            a = m41;
            b = m42;
            c = m43;
            d = m44;
            m41 = a * o11 + b * o21 + c * o31 + d * o41;
            m42 = a * o12 + b * o22 + c * o32 + d * o42;
            m43 = a * o13 + b * o23 + c * o33 + d * o43;
            m44 = a * o14 + b * o24 + c * o34 + d * o44;
        }

        switch (mtxType & (TypeScale | TypeRotation))
        {
            case 0:
            {
                m11 = o11;
                m12 = o12;
                m13 = o13;
                m14 = o14;

                m21 = o21;
                m22 = o22;
                m23 = o23;
                m24 = o24;

                m31 = o31;
                m32 = o32;
                m33 = o33;
                m34 = o34;

                matrixType |= matrixInputType;
                return;
            }

            case TypeScale:
            {
                a = m11;
                m11 = a * o11;
                m12 = a * o12;
                m13 = a * o13;
                m14 = a * o14;

                a = m22;
                m21 = a * o21;
                m22 = a * o22;
                m23 = a * o23;
                m24 = a * o24;

                a = m33;
                m31 = a * o31;
                m32 = a * o32;
                m33 = a * o33;
                m34 = a * o34;
                break;
            }

            case TypeRotation:
            {
                b = m12;
                c = m13;
                m11 = b * o21 + c * o31;
                m12 = b * o22 + c * o32;
                m13 = b * o23 + c * o33;
                m14 = b * o24 + c * o34;

                a = m21;
                c = m23;
                m21 = a * o11 + c * o31;
                m22 = a * o12 + c * o32;
                m23 = a * o13 + c * o33;
                m24 = a * o14 + c * o34;

                a = m31;
                b = m32;
                m31 = a * o11 + b * o21;
                m32 = a * o12 + b * o22;
                m33 = a * o13 + b * o23;
                m34 = a * o14 + b * o24;
                break;
            }

            case TypeScale | TypeRotation:
            {
                a = m11;
                b = m12;
                c = m13;
                m11 = a * o11 + b * o21 + c * o31;
                m12 = a * o12 + b * o22 + c * o32;
                m13 = a * o13 + b * o23 + c * o33;
                m14 = a * o14 + b * o24 + c * o34;

                a = m21;
                b = m22;
                c = m23;
                m21 = a * o11 + b * o21 + c * o31;
                m22 = a * o12 + b * o22 + c * o32;
                m23 = a * o13 + b * o23 + c * o33;
                m24 = a * o14 + b * o24 + c * o34;

                a = m31;
                b = m32;
                c = m33;
                m31 = a * o11 + b * o21 + c * o31;
                m32 = a * o12 + b * o22 + c * o32;
                m33 = a * o13 + b * o23 + c * o33;
                m34 = a * o14 + b * o24 + c * o34;
                break;
            }
        }

        UpdateMatrixType();
    }

    /// <summary>
    /// 获取当前矩阵克隆
    /// </summary>
    /// <returns>Matrix object</returns>
    public Matrix2 Clone()
    {
        Matrix2 clone = new Matrix2(
            m11, m12, m13, m14,
            m21, m22, m23, m24,
            m31, m32, m33, m34,
            m41, m42, m43, m44);
        clone.matrixType = matrixType;
        return clone;
    }

    /// <summary>
    /// 更新矩阵类型
    /// </summary>
    private void UpdateMatrixType()
    {
        matrixType = 0;

        if (m41 != 0 || m42 != 0 || m43 != 0)
        {
            matrixType = matrixType | TypeTranslation;
        }

        if (m14 != 0 || m24 != 0 || m34 != 0)
        {
            matrixType = matrixType | TypePerspective;
        }

        if (m44 != 1)
        {
            matrixType = matrixType | TypeProjective;
        }

        if (m21 != 0 || m31 != 0 || m12 != 0 || m32 != 0 || m13 != 0 || m23 != 0)
        {
            if (m11 != 0 || m22 != 0 || m33 != 0)
            {
                matrixType = matrixType | TypeScale | TypeRotation;
            }
            else
            {
                matrixType = matrixType | TypeRotation;
            }
        }
        else if (m11 != 1 || m22 != 1 || m33 != 1)
        {
            matrixType = matrixType | TypeScale;
        }
    }

    /// <summary>
    /// 清除所有设置
    /// </summary>
    public void Reset()
    {
        m11 = m22 = m33 = m44 = 1;
        m21 = m31 = m41 = m12 = m32 = m42 = m13 = m23 = m43 = m14 = m24 = m34 = 0;
        matrixType = TypeIdentity;
    }
}
