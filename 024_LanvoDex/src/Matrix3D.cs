/*
 * Stores a 4x4 float transform in row-vector layout, with rows (m11..m14), (m21..m24), (m31..m34)
 * and (offsetX, offsetY, offsetZ, m44), plus bit flags in matrixType marking which blocks differ
 * from identity. Factory methods build projection-style matrices, SetTranslation and
 * RotateByAngles change an instance in place, Multiply appends another matrix, and
 * TransformPoint(s) map Vector3 values through it. The transform and multiply paths branch on
 * matrixType to skip zero blocks, so each field change must be followed by UpdateType or an
 * explicit flag update; SetTranslation, Multiply's identity branch and Clone set the flags
 * directly.
 */
using System;
using System.Drawing;

internal class Matrix3D
{
    /// <summary>
    /// Bit flags for matrixType: no bits means identity, and the others mark non-zero offsets, a
    /// non-unit diagonal, non-zero off-diagonal upper 3x3 entries, a non-zero m14/m24/m34 column,
    /// and m44 not equal to 1.
    /// </summary>
    private const int TypeIdentity = 0;
    private const int TypeTranslation = 1;
    private const int TypeScaling = 2;
    private const int TypeRotation = 4;
    private const int TypePerspective = 8;
    private const int TypeHomogeneous = 16;
    /// <summary>
    /// Fields are declared column by column; a row vector (x, y, z, 1) maps to x' = x*m11 + y*m21 +
    /// z*m31 + offsetX, and likewise for y and z.
    /// </summary>
    private float m11;
    private float m21;
    private float m31;
    private float offsetX;
    private float m12;
    private float m22;
    private float m32;
    private float offsetY;
    private float m13;
    private float m23;
    private float m33;
    private float offsetZ;
    private float m14;
    private float m24;
    private float m34;
    private float m44;
    /// <summary>
    /// Cached flags, recomputed by UpdateType but also ORed in directly by SetTranslation and
    /// Multiply, so they can report a block whose values are zero.
    /// </summary>
    private int matrixType;

    public Matrix3D()
    {
        // Off-diagonal fields stay at their default of 0 and matrixType stays 0, which is already
        // the identity flag set, so UpdateType is not needed.
        m11 = (m22 = (m33 = m44 = 1f));
    }

    public Matrix3D(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float offsetX, float offsetY, float offsetZ, float m44)
    {
        this.m11 = m11;
        this.m12 = m12;
        this.m13 = m13;
        this.m14 = m14;
        this.m21 = m21;
        this.m22 = m22;
        this.m23 = m23;
        this.m24 = m24;
        this.m31 = m31;
        this.m32 = m32;
        this.m33 = m33;
        this.m34 = m34;
        this.offsetX = offsetX;
        this.offsetY = offsetY;
        this.offsetZ = offsetZ;
        this.m44 = m44;
        UpdateType();
    }

    /// <summary>
    /// m33 is 0, so z is not carried through; instead z shifts x and y and sets w = z*a3 + 1. With
    /// a = 10, a2 = 4 and a3 = 0.5, the point (1, 2, 2) gives w = 2, x = (1 + 2*5)/2 = 5.5, y = (2
    /// + 2*2)/2 = 3 and z = 0. If eye.ᜃ() is 0, float division makes a3 infinite instead of
    /// throwing.
    /// </summary>
    public static Matrix3D CreateScaledAt(Vector3 eye, PointF center)
    {
        float a = center.X + eye.ᜁ();
        float a2 = center.Y + eye.ᜀ();
        float a3 = 1f / eye.ᜃ();
        return new Matrix3D(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, a * a3, a2 * a3, 0f, a3, 0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Only m31 and m32 are set off the diagonal, so z is projected onto x and y at half length
    /// while z itself becomes 0; if a equals π, cos is -1 and sin is about 0, so (x, y, z) maps to
    /// (x - z/2, y, 0).
    /// </summary>
    public static Matrix3D CreateRotation(float angle)
    {
        float a = (float)(Math.PI - ColorMath.ᜅ(angle));
        float a2 = (float)Math.Cos(a) / 2f;
        float a3 = (float)Math.Sin(a) / 2f;
        return new Matrix3D(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, a2, a3, 0f, 0f, 0f, 0f, 0f, 1f);
    }

    public void SetTranslation(float x, float y, float z)
    {
        // While the translation flag is set, offsets accumulate; otherwise they replace the
        // current offsets. The flag is set even for (0, 0, 0), and UpdateType is not called.
        if ((matrixType & TypeTranslation) == TypeTranslation)
        {
            offsetX += x;
            offsetY += y;
            offsetZ += z;
        }
        else
        {
            offsetX = x;
            offsetY = y;
            offsetZ = z;
            matrixType |= TypeTranslation;
        }
    }

    public void RotateByAngles(float angleX, float angleY)
    {
        // Each rotation post-multiplies the matrix, so a transformed point gets the existing
        // transform first, then Y, then X; swapping the calls changes the result because the
        // rotations do not commute.
        if (angleY != 0f)
        {
            RotateY(angleY);
        }
        if (angleX != 0f)
        {
            RotateX(angleX);
        }
    }

    private void RotateX(float angle)
    {
        // Mixes columns 2 and 3 of all four rows, including the offsets row, so any translation
        // already applied is rotated as well; column 4 is not touched.
        double num = ColorMath.ᜅ(angle);
        double val = Math.Sin(num);
        double num2 = Math.Cos(num);
        // A cosine of exactly 1.0 makes the rotation an identity, so the fields and flags are left
        // as they are.
        if (num2 == 1.0)
        {
            return;
        }
        float num4;
        float num5;
        num4 = m12;
        num5 = m13;
        m12 = (float)(num2 * (double)num4 - val * (double)num5);
        m13 = (float)(val * (double)num4 + num2 * (double)num5);
        num4 = m22;
        num5 = m23;
        m22 = (float)(num2 * (double)num4 - val * (double)num5);
        m23 = (float)(val * (double)num4 + num2 * (double)num5);
        num4 = m32;
        num5 = m33;
        m32 = (float)(num2 * (double)num4 - val * (double)num5);
        m33 = (float)(val * (double)num4 + num2 * (double)num5);
        num4 = offsetY;
        num5 = offsetZ;
        offsetY = (float)(num2 * (double)num4 - val * (double)num5);
        offsetZ = (float)(val * (double)num4 + num2 * (double)num5);
        UpdateType();
    }

    private void RotateY(float angle)
    {
        double num = ColorMath.ᜅ(angle);
        double num2 = Math.Sin(num);
        double num3 = Math.Cos(num);
        // Mixes columns 1 and 3 with the opposite sign on sin compared with RotateX. The early
        // return when the cosine is exactly 1.0 works the same way.
        if (num3 == 1.0)
        {
            return;
        }
        float num5;
        float num6;
        num5 = m11;
        num6 = m13;
        m11 = (float)(num3 * (double)num5 + num2 * (double)num6);
        m13 = (float)(-num2 * (double)num5 + num3 * (double)num6);
        num5 = m21;
        num6 = m23;
        m21 = (float)(num3 * (double)num5 + num2 * (double)num6);
        m23 = (float)(-num2 * (double)num5 + num3 * (double)num6);
        num5 = m31;
        num6 = m33;
        m31 = (float)(num3 * (double)num5 + num2 * (double)num6);
        m33 = (float)(-num2 * (double)num5 + num3 * (double)num6);
        num5 = offsetX;
        num6 = offsetZ;
        offsetX = (float)(num3 * (double)num5 + num2 * (double)num6);
        offsetZ = (float)(-num2 * (double)num5 + num3 * (double)num6);
        UpdateType();
    }

    public void TransformPoints(Vector3[] points, int start, int count)
    {
        // The end index is clamped to the array length, so an oversized count just stops at the
        // last element. A negative start throws, and if start + count overflows to a negative
        // value the loop does not run.
        int num = start + count;
        if (num > points.Length)
        {
            num = points.Length;
        }
        for (int i = start; i < num; i++)
        {
            points[i] = TransformPoint(points[i]);
        }
    }

    public Vector3 TransformPoint(Vector3 point)
    {
        // The work happens on a new Vector3, so the setters below never write into the caller's
        // point.
        Vector3 val = new Vector3(point.ᜁ(), point.ᜀ(), point.ᜃ());
        int kind = matrixType;
        float num = val.ᜁ();
        float num2 = val.ᜀ();
        float num3 = val.ᜃ();
        float num5;
        // Without perspective or homogeneous flags, w is 1 and the matrix's fourth column is not
        // read.
        if ((kind & (TypePerspective | TypeHomogeneous)) == 0)
        {
            num5 = 1f;
        }
        else
        {
            num5 = num * m14 + num2 * m24 + num3 * m34 + m44;
        }
        // A point that lands on w = 0 is returned unchanged rather than divided by zero.
        if (num5 == 0f)
        {
            return new Vector3(num, num2, num3);
        }
        // Flag value 0 has no case, so the copied point passes through. The rotation-only cases
        // leave out m11, m22 and m33 because UpdateType sets rotation alone only when all three
        // are zero.
        switch (kind & (TypeTranslation | TypeScaling | TypeRotation))
        {
            case TypeTranslation:
                val = new Vector3(num + offsetX, num2 + offsetY, num3 + offsetZ);
                break;
            case TypeScaling:
                val = new Vector3(num * m11, num2 * m22, num3 * m33);
                break;
            case TypeScaling | TypeTranslation:
                val = new Vector3(num * m11 + offsetX, num2 * m22 + offsetY, num3 * m33 + offsetZ);
                break;
            case TypeRotation:
                val = new Vector3(num2 * m21 + num3 * m31, num * m12 + num3 * m32, num * m13 + num2 * m23);
                break;
            case TypeRotation | TypeTranslation:
                val = new Vector3(num2 * m21 + num3 * m31 + offsetX, num * m12 + num3 * m32 + offsetY, num * m13 + num2 * m23 + offsetZ);
                break;
            case TypeRotation | TypeScaling:
                val = new Vector3(num * m11 + num2 * m21 + num3 * m31, num * m12 + num2 * m22 + num3 * m32, num * m13 + num2 * m23 + num3 * m33);
                break;
            case TypeRotation | TypeScaling | TypeTranslation:
                val = new Vector3(num * m11 + num2 * m21 + num3 * m31 + offsetX, num * m12 + num2 * m22 + num3 * m32 + offsetY, num * m13 + num2 * m23 + num3 * m33 + offsetZ);
                break;
        }
        // The perspective divide; when w is 1 it leaves the components unchanged.
        val.ᜁ(val.ᜁ() / num5);
        val.ᜀ(val.ᜀ() / num5);
        val.ᜂ(val.ᜃ() / num5);
        return val;
    }

    public void TransformAllPoints(Vector3[] points)
    {
        // A null array throws at points.Length.
        TransformPoints(points, 0, points.Length);
    }

    /// <summary>
    /// Replaces this with this × other, so transforming by the result equals transforming by this
    /// and then by other. A null other leaves the matrix unchanged.
    /// </summary>
    public void Multiply(Matrix3D other)
    {
        if (other == null)
        {
            return;
        }
        int num = matrixType;
        int num2 = other.matrixType;
        float o11 = other.m11;
        float o21 = other.m21;
        float o31 = other.m31;
        float o41 = other.offsetX;
        float o12 = other.m12;
        float o22 = other.m22;
        float o32 = other.m32;
        float o42 = other.offsetY;
        float o13 = other.m13;
        float o23 = other.m23;
        float o33 = other.m33;
        float o43 = other.offsetZ;
        float o14 = other.m14;
        float o24 = other.m24;
        float o34 = other.m34;
        float o44 = other.m44;
        float a;
        float b;
        float c;
        float d;
        // With no translation and no homogeneous flag, this fourth row is (0, 0, 0, 1), so the
        // product row is just other's fourth row.
        if ((num & (TypeTranslation | TypeHomogeneous)) == 0)
        {
            offsetX = o41;
            offsetY = o42;
            offsetZ = o43;
            m44 = o44;
        }
        else
        {
            a = offsetX;
            b = offsetY;
            c = offsetZ;
            d = m44;
            offsetX = a * o11 + b * o21 + c * o31 + d * o41;
            offsetY = a * o12 + b * o22 + c * o32 + d * o42;
            offsetZ = a * o13 + b * o23 + c * o33 + d * o43;
            m44 = a * o14 + b * o24 + c * o34 + d * o44;
        }
        // Picks the cheapest form of the upper three rows from this matrix's own flags, read
        // before any field is overwritten.
        switch (num & (TypeScaling | TypeRotation))
        {
            case TypeIdentity:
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
                // The flags of both matrices are ORed instead of recomputed, and the return skips
                // UpdateType.
                matrixType |= num2;
                return;
            case TypeScaling:
                // Each row has only its diagonal entry, so row i of the result is other's row i
                // scaled by that entry.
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
            case TypeRotation:
                // The diagonal is zero here, so each row's sum leaves out its own diagonal term.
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
            default:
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
        UpdateType();
    }

    public Matrix3D Clone()
    {
        Matrix3D val = new Matrix3D(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, offsetX, offsetY, offsetZ, m44);
        // Copied after construction because the constructor's UpdateType recomputes flags from the
        // values, which can differ from flags set directly by SetTranslation or Multiply.
        val.matrixType = matrixType;
        return val;
    }

    private void UpdateType()
    {
        // Rebuilds the flags from the current values; exact float comparisons mean that values
        // which are nearly zero or nearly one still set a flag.
        matrixType = TypeIdentity;
        if (offsetX != 0f || offsetY != 0f || offsetZ != 0f)
        {
            matrixType |= TypeTranslation;
        }
        if (m14 != 0f || m24 != 0f || m34 != 0f)
        {
            matrixType |= TypePerspective;
        }
        if (m44 != 1f)
        {
            matrixType |= TypeHomogeneous;
        }
        if (m21 != 0f || m31 != 0f || m12 != 0f || m32 != 0f || m13 != 0f || m23 != 0f)
        {
            // Off-diagonal entries with any non-zero diagonal give both bits. For example, m12 =
            // 1, m21 = -1 and a zero diagonal give the rotation bit alone.
            if (m11 != 0f || m22 != 0f || m33 != 0f)
            {
                matrixType |= TypeScaling | TypeRotation;
            }
            else
            {
                matrixType |= TypeRotation;
            }
        }
        else if (m11 != 1f || m22 != 1f || m33 != 1f)
        {
            matrixType |= TypeScaling;
        }
    }

    public void SetIdentity()
    {
        // Resets every field and the flags together, so no stale bit survives.
        m11 = (m22 = (m33 = m44 = 1f));
        m21 = (m31 = (offsetX = (m12 = (m32 = (offsetY = (m13 = (m23 = (offsetZ = (m14 = (m24 = (m34 = 0f)))))))))));
        matrixType = TypeIdentity;
    }
}
