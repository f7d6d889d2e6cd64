/*
 * A 4x4 float matrix that transforms 3D points written as row vectors, with a cached set of bit
 * flags recording which parts of the matrix are non-trivial. Constructors, the rotations and
 * Multiply refresh the flags through UpdateType. Transform and Multiply use the flags to skip
 * terms they treat as zero. Rotate and Multiply apply their step after the existing transform, and
 * Translate adds to the translation row. Points then go through Transform, TransformRange or
 * TransformAll, which divide by w when the perspective or homogeneous-scale bit is set.
 */
using System;
using System.Drawing;

internal class Matrix2
{
    /// <summary>
    /// Bit flags combined in matrixType, with Identity meaning no bits. As UpdateType assigns them,
    /// Scaling alone means every off-diagonal entry of the upper 3x3 is zero, Rotation alone means
    /// m00, m11 and m22 are all zero, and both together mean a general 3x3.
    /// </summary>
    private const int MatrixTypeIdentity = 0;
    private const int MatrixTypeTranslation = 1;
    private const int MatrixTypeScaling = 2;
    private const int MatrixTypeRotation = 4;
    private const int MatrixTypePerspective = 8;
    private const int MatrixTypeHomogeneousScale = 16;
    /// <summary>
    /// Fields are named m{row}{column}. A point [x y z 1] multiplies from the left, so m30..m32
    /// hold the translation and m03, m13, m23 and m33 produce w.
    /// </summary>
    private float m00;
    private float m10;
    private float m20;
    private float m30;
    private float m01;
    private float m11;
    private float m21;
    private float m31;
    private float m02;
    private float m12;
    private float m22;
    private float m32;
    private float m03;
    private float m13;
    private float m23;
    private float m33;
    /// <summary>
    /// Transform and Multiply read only the entries these flags allow to be nonzero, so any direct
    /// field write has to be followed by UpdateType or a matching flag change.
    /// </summary>
    private int matrixType;

    /// <summary>
    /// The other fields default to zero and matrixType to Identity, which already matches, so
    /// UpdateType is not needed here.
    /// </summary>
    public Matrix2()
    {
        this.m00 = this.m11 = this.m22 = this.m33 = 1.0f;
    }

    /// <summary>
    /// Arguments come row by row (m00, m01, m02, m03, then row 1 and so on), and the flags are
    /// derived from the values.
    /// </summary>
    public Matrix2(float m00, float m01, float m02, float m03, float m10, float m11, float m12, float m13, float m20, float m21, float m22, float m23, float m30, float m31, float m32, float m33)
    {
        this.m00 = m00;
        this.m01 = m01;
        this.m02 = m02;
        this.m03 = m03;
        this.m10 = m10;
        this.m11 = m11;
        this.m12 = m12;
        this.m13 = m13;
        this.m20 = m20;
        this.m21 = m21;
        this.m22 = m22;
        this.m23 = m23;
        this.m30 = m30;
        this.m31 = m31;
        this.m32 = m32;
        this.m33 = m33;
        this.UpdateType();
    }

    /// <summary>
    /// Only row 2 differs from identity: z is dropped (m22 = 0), z shifts x and y, and w = z /
    /// origin.Z + 1. With origin (0, 0, 100) and offset (50, 20), num3 is 0.01 and the point (10,
    /// 10, 100) gives w = 2 and maps to (30, 15, 0). An origin.Z of zero makes num3 infinite.
    /// </summary>
    public static Matrix2 CreateProjection(Vector3 origin, PointF offset)
    {
        float num = offset.X + origin.X;
        float num2 = offset.Y + origin.Y;
        float num3 = 1.0f / origin.Z;
        return new Matrix2(1.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, num * num3, num2 * num3, 0.0f, num3, 0.0f, 0.0f, 0.0f, 1.0f);
    }

    /// <summary>
    /// This flattens z without producing any w: x' = x + z·cos(num)/2, y' = y + z·sin(num)/2, z' =
    /// 0. For a converted angle of 0, num is PI, so (0, 0, 10) maps to about (-5, 0, 0).
    /// </summary>
    public static Matrix2 CreateRotation(float angle)
    {
        float num = (float)(Math.PI - AngleUtil.ToRadians(angle));
        float num2 = (float)Math.Cos(num) / 2.0f;
        float num3 = (float)Math.Sin(num) / 2.0f;
        return new Matrix2(1.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, num2, num3, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f);
    }

    public void Translate(float x, float y, float z)
    {
        // The shift is added to row 3 without passing through the upper rows, which equals
        // applying it after the current transform while column 3 is (0, 0, 0, 1). The flag is
        // never cleared here, even if the offsets cancel back to zero, and Transform then just
        // adds zeros.
        if ((this.matrixType & MatrixTypeTranslation) == MatrixTypeTranslation)
        {
            this.m30 += x;
            this.m31 += y;
            this.m32 += z;
        }
        else
        {
            this.m30 = x;
            this.m31 = y;
            this.m32 = z;
            this.matrixType |= MatrixTypeTranslation;
        }
    }

    public void Rotate(float angleX, float angleY)
    {
        // Y is applied before X, and each call post-multiplies, so points turn about Y first and
        // then about X.
        if (angleY != 0.0f)
        {
            this.RotateAroundY(angleY);
        }
        if (angleX != 0.0f)
        {
            this.RotateAroundX(angleX);
        }
    }

    private void RotateAroundX(float angle)
    {
        double radians = AngleUtil.ToRadians(angle);
        double sin = Math.Sin(radians);
        double cos = Math.Cos(radians);
        // Angles whose cosine is exactly 1.0 return early and leave the values and flags
        // untouched. These are zero, whole turns, and angles small enough for the cosine to round
        // to 1.
        if (cos == 1.0)
        {
            return;
        }
        // Every row has its columns 1 and 2 rotated, which post-multiplies by an X-axis rotation.
        // The old pair is held in num and num2 because each new entry needs both old ones. Columns
        // 0 and 3 are not touched.
        float num = this.m01;
        float num2 = this.m02;
        this.m01 = (float)(cos * num - sin * num2);
        this.m02 = (float)(sin * num + cos * num2);
        num = this.m11;
        num2 = this.m12;
        this.m11 = (float)(cos * num - sin * num2);
        this.m12 = (float)(sin * num + cos * num2);
        num = this.m21;
        num2 = this.m22;
        this.m21 = (float)(cos * num - sin * num2);
        this.m22 = (float)(sin * num + cos * num2);
        num = this.m31;
        num2 = this.m32;
        this.m31 = (float)(cos * num - sin * num2);
        this.m32 = (float)(sin * num + cos * num2);
        this.UpdateType();
    }

    private void RotateAroundY(float angle)
    {
        double radians = AngleUtil.ToRadians(angle);
        double sin = Math.Sin(radians);
        double cos = Math.Cos(radians);
        if (cos == 1.0)
        {
            return;
        }
        // This is the same pattern on columns 0 and 2 with the Y-axis sign placement; columns 1
        // and 3 are not touched.
        float num = this.m00;
        float num2 = this.m02;
        this.m00 = (float)(cos * num + sin * num2);
        this.m02 = (float)(-sin * num + cos * num2);
        num = this.m10;
        num2 = this.m12;
        this.m10 = (float)(cos * num + sin * num2);
        this.m12 = (float)(-sin * num + cos * num2);
        num = this.m20;
        num2 = this.m22;
        this.m20 = (float)(cos * num + sin * num2);
        this.m22 = (float)(-sin * num + cos * num2);
        num = this.m30;
        num2 = this.m32;
        this.m30 = (float)(cos * num + sin * num2);
        this.m32 = (float)(-sin * num + cos * num2);
        this.UpdateType();
    }

    public void TransformRange(Vector3[] points, int start, int count)
    {
        // Only the end is clamped. A negative start throws IndexOutOfRangeException on the first
        // access, and a count of zero or less changes nothing.
        int end = start + count;
        if (end > points.Length)
        {
            end = points.Length;
        }
        for (int i = start; i < end; i++)
        {
            points[i] = this.Transform(points[i]);
        }
    }

    public Vector3 Transform(Vector3 point)
    {
        Vector3 result = new Vector3(point.X, point.Y, point.Z);
        int type = this.matrixType;
        float x = result.X;
        float y = result.Y;
        float z = result.Z;
        float w;
        // Without the perspective or homogeneous-scale bit, w is 1. Otherwise it is the dot
        // product of [x y z 1] with column 3.
        if ((type & (MatrixTypePerspective | MatrixTypeHomogeneousScale)) == 0)
        {
            w = 1.0f;
        }
        else
        {
            w = x * this.m03 + y * this.m13 + z * this.m23 + this.m33;
        }
        // A zero w returns the input point unchanged, not the partly transformed one, so no
        // division by zero occurs.
        if (w == 0.0f)
        {
            return new Vector3(x, y, z);
        }
        // There is no case for the Identity value, so result stays the copy of the input.
        switch (type & (MatrixTypeTranslation | MatrixTypeScaling | MatrixTypeRotation))
        {
            case MatrixTypeTranslation:
                result = new Vector3(x + this.m30, y + this.m31, z + this.m32);
                break;
            case MatrixTypeScaling:
                result = new Vector3(x * this.m00, y * this.m11, z * this.m22);
                break;
            // For example, with m00 = 2, m11 = 3, m22 = 1 and m30 = 5, the point (1, 1, 1) becomes
            // (7, 3, 1).
            case MatrixTypeScaling | MatrixTypeTranslation:
                result = new Vector3(x * this.m00 + this.m30, y * this.m11 + this.m31, z * this.m22 + this.m32);
                break;
            // Rotation alone implies a zero diagonal, so the diagonal terms are left out.
            case MatrixTypeRotation:
                result = new Vector3(y * this.m10 + z * this.m20, x * this.m01 + z * this.m21, x * this.m02 + y * this.m12);
                break;
            case MatrixTypeRotation | MatrixTypeTranslation:
                result = new Vector3(y * this.m10 + z * this.m20 + this.m30, x * this.m01 + z * this.m21 + this.m31, x * this.m02 + y * this.m12 + this.m32);
                break;
            case MatrixTypeRotation | MatrixTypeScaling:
                result = new Vector3(x * this.m00 + y * this.m10 + z * this.m20, x * this.m01 + y * this.m11 + z * this.m21, x * this.m02 + y * this.m12 + z * this.m22);
                break;
            case MatrixTypeRotation | MatrixTypeScaling | MatrixTypeTranslation:
                result = new Vector3(x * this.m00 + y * this.m10 + z * this.m20 + this.m30, x * this.m01 + y * this.m11 + z * this.m21 + this.m31, x * this.m02 + y * this.m12 + z * this.m22 + this.m32);
                break;
        }
        // With w = 1 this division leaves the result unchanged.
        result.X = result.X / w;
        result.Y = result.Y / w;
        result.Z = result.Z / w;
        return result;
    }

    public void TransformAll(Vector3[] points)
    {
        this.TransformRange(points, 0, points.Length);
    }

    /// <summary>
    /// This replaces this matrix with this × other, so points transformed afterwards pass through
    /// this first and then other. A null other leaves the matrix unchanged.
    /// </summary>
    public void Multiply(Matrix2 other)
    {
        if (other == null)
        {
            return;
        }
        int type = this.matrixType;
        int otherType = other.matrixType;
        // All of other is copied into locals first, so calling m.Multiply(m) still reads the
        // original values while the same fields are being overwritten.
        float o00 = other.m00;
        float o10 = other.m10;
        float o20 = other.m20;
        float o30 = other.m30;
        float o01 = other.m01;
        float o11 = other.m11;
        float o21 = other.m21;
        float o31 = other.m31;
        float o02 = other.m02;
        float o12 = other.m12;
        float o22 = other.m22;
        float o32 = other.m32;
        float o03 = other.m03;
        float o13 = other.m13;
        float o23 = other.m23;
        float o33 = other.m33;
        float a;
        float b;
        float c;
        float d;
        // With both bits clear, row 3 of this is (0, 0, 0, 1), so its product with other is simply
        // other's row 3.
        if ((type & (MatrixTypeTranslation | MatrixTypeHomogeneousScale)) == 0)
        {
            this.m30 = o30;
            this.m31 = o31;
            this.m32 = o32;
            this.m33 = o33;
        }
        else
        {
            a = this.m30;
            b = this.m31;
            c = this.m32;
            d = this.m33;
            this.m30 = a * o00 + b * o10 + c * o20 + d * o30;
            this.m31 = a * o01 + b * o11 + c * o21 + d * o31;
            this.m32 = a * o02 + b * o12 + c * o22 + d * o32;
            this.m33 = a * o03 + b * o13 + c * o23 + d * o33;
        }
        // Rows 0 to 2 are chosen by this matrix's original flags. No branch reads this matrix's
        // column 3 (m03, m13, m23).
        switch (type & (MatrixTypeScaling | MatrixTypeRotation))
        {
            case MatrixTypeIdentity:
                this.m00 = o00;
                this.m01 = o01;
                this.m02 = o02;
                this.m03 = o03;
                this.m10 = o10;
                this.m11 = o11;
                this.m12 = o12;
                this.m13 = o13;
                this.m20 = o20;
                this.m21 = o21;
                this.m22 = o22;
                this.m23 = o23;
                // The flags become the union of both sets and the method returns before
                // UpdateType, so they are not recomputed from the resulting values.
                this.matrixType |= otherType;
                return;
            case MatrixTypeScaling:
                // Each row i becomes m_ii times other's row i.
                a = this.m00;
                this.m00 = a * o00;
                this.m01 = a * o01;
                this.m02 = a * o02;
                this.m03 = a * o03;
                a = this.m11;
                this.m10 = a * o10;
                this.m11 = a * o11;
                this.m12 = a * o12;
                this.m13 = a * o13;
                a = this.m22;
                this.m20 = a * o20;
                this.m21 = a * o21;
                this.m22 = a * o22;
                this.m23 = a * o23;
                break;
            case MatrixTypeRotation:
                // The diagonal is zero here, so each row drops its diagonal term. For example, row
                // 0 combines only m01 and m02 with other's rows 1 and 2.
                b = this.m01;
                c = this.m02;
                this.m00 = b * o10 + c * o20;
                this.m01 = b * o11 + c * o21;
                this.m02 = b * o12 + c * o22;
                this.m03 = b * o13 + c * o23;
                a = this.m10;
                c = this.m12;
                this.m10 = a * o00 + c * o20;
                this.m11 = a * o01 + c * o21;
                this.m12 = a * o02 + c * o22;
                this.m13 = a * o03 + c * o23;
                a = this.m20;
                b = this.m21;
                this.m20 = a * o00 + b * o10;
                this.m21 = a * o01 + b * o11;
                this.m22 = a * o02 + b * o12;
                this.m23 = a * o03 + b * o13;
                break;
            case MatrixTypeRotation | MatrixTypeScaling:
                a = this.m00;
                b = this.m01;
                c = this.m02;
                this.m00 = a * o00 + b * o10 + c * o20;
                this.m01 = a * o01 + b * o11 + c * o21;
                this.m02 = a * o02 + b * o12 + c * o22;
                this.m03 = a * o03 + b * o13 + c * o23;
                a = this.m10;
                b = this.m11;
                c = this.m12;
                this.m10 = a * o00 + b * o10 + c * o20;
                this.m11 = a * o01 + b * o11 + c * o21;
                this.m12 = a * o02 + b * o12 + c * o22;
                this.m13 = a * o03 + b * o13 + c * o23;
                a = this.m20;
                b = this.m21;
                c = this.m22;
                this.m20 = a * o00 + b * o10 + c * o20;
                this.m21 = a * o01 + b * o11 + c * o21;
                this.m22 = a * o02 + b * o12 + c * o22;
                this.m23 = a * o03 + b * o13 + c * o23;
                break;
        }
        this.UpdateType();
    }

    public Matrix2 Clone()
    {
        // The constructor computes flags through UpdateType, and then the initializer overwrites
        // them with the source's flags. The clone therefore keeps them exactly, even where they
        // differ from a fresh computation, as after Translate or the Identity branch of Multiply.
        return new Matrix2(this.m00, this.m01, this.m02, this.m03, this.m10, this.m11, this.m12, this.m13, this.m20, this.m21, this.m22, this.m23, this.m30, this.m31, this.m32, this.m33)
        {
            matrixType = this.matrixType
        };
    }

    private void UpdateType()
    {
        // All comparisons are exact, so a tiny float residue, such as one left by a rotation, is
        // enough to keep a bit set.
        this.matrixType = MatrixTypeIdentity;
        if (this.m30 != 0.0f || this.m31 != 0.0f || this.m32 != 0.0f)
        {
            this.matrixType |= MatrixTypeTranslation;
        }
        if (this.m03 != 0.0f || this.m13 != 0.0f || this.m23 != 0.0f)
        {
            this.matrixType |= MatrixTypePerspective;
        }
        if (this.m33 != 1.0f)
        {
            this.matrixType |= MatrixTypeHomogeneousScale;
        }
        // Off-diagonals all zero gives Scaling only if some diagonal differs from 1. Otherwise a
        // nonzero diagonal gives Scaling and Rotation together.
        if (this.m10 == 0.0f && this.m20 == 0.0f && this.m01 == 0.0f && this.m21 == 0.0f && this.m02 == 0.0f && this.m12 == 0.0f)
        {
            if (this.m00 != 1.0f || this.m11 != 1.0f || this.m22 != 1.0f)
            {
                this.matrixType |= MatrixTypeScaling;
            }
        }
        else if (this.m00 != 0.0f || this.m11 != 0.0f || this.m22 != 0.0f)
        {
            this.matrixType |= MatrixTypeScaling | MatrixTypeRotation;
        }
        else
        {
            // The off-diagonals are nonzero and the diagonal is all zero, which is the only state
            // Transform and Multiply treat as Rotation alone.
            this.matrixType |= MatrixTypeRotation;
        }
    }

    /// <summary>
    /// This restores the identity in place, setting all sixteen entries and clearing the flags
    /// directly without UpdateType.
    /// </summary>
    public void Reset()
    {
        this.m00 = (this.m11 = (this.m22 = (this.m33 = 1.0f)));
        this.m10 = (this.m20 = (this.m30 = (this.m01 = (this.m21 = (this.m31 = (this.m02 = (this.m12 = (this.m32 = (this.m03 = (this.m13 = (this.m23 = 0.0f)))))))))));
        this.matrixType = MatrixTypeIdentity;
    }
}
