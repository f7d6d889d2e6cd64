/*
 * Holds a 4×4 float matrix in row-vector form and applies it to PointNode values: a point is (x,
 * y, z, 1) times the matrix, and m41–m43 are the offset. A bit mask in matrixType records which
 * parts differ from identity: 1 for the offset, 2 for diagonal scale, 4 for off-diagonal entries,
 * 8 for the m14/m24/m34 column and 16 for m44 not being 1. UpdateType rebuilds that mask from the
 * fields, and TransformPoint and Multiply pick shortened formulas from it, so any code that writes
 * the fields must keep the mask in step. Static methods build a projection and a shear matrix, and
 * Translate, Rotate and Multiply compose onto an instance in place.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class Matrix4
{
    /// <summary>
    /// These are the bit values stored in matrixType; the methods test them as literals, for
    /// example 24 = 8|16 and 17 = 1|16.
    /// </summary>
    private const int TypeIdentity = 0;

    private const int TypeTranslation = 1;

    private const int TypeScale = 2;

    private const int TypeRotation = 4;

    private const int TypePerspective = 8;

    private const int TypeProjective = 16;

    /// <summary>
    /// Field mRC is row R, column C: rows 1–3 hold the linear part, and row 4 holds the offset
    /// (m41–m43) and m44.
    /// </summary>
    private float m11;

    private float m21;

    private float m31;

    private float m41;

    private float m12;

    private float m22;

    private float m32;

    private float m42;

    private float m13;

    private float m23;

    private float m33;

    private float m43;

    private float m14;

    private float m24;

    private float m34;

    private float m44;

    /// <summary>
    /// The default constructor leaves this at 0, which matches the identity values it sets.
    /// </summary>
    private int matrixType;

    public Matrix4()
    {
        m11 = m22 = m33 = m44 = 1f;
    }

    /// <summary>
    /// Arguments go row by row (a11, a12 … a44), and the mask is derived from the values.
    /// </summary>
    public Matrix4(float a11, float a12, float a13, float a14, float a21, float a22, float a23, float a24, float a31, float a32, float a33, float a34, float a41, float a42, float a43, float a44)
    {
        m11 = a11;
        m12 = a12;
        m13 = a13;
        m14 = a14;
        m21 = a21;
        m22 = a22;
        m23 = a23;
        m24 = a24;
        m31 = a31;
        m32 = a32;
        m33 = a33;
        m34 = a34;
        m41 = a41;
        m42 = a42;
        m43 = a43;
        m44 = a44;
        UpdateType();
    }

    /// <summary>
    /// Builds a matrix whose row 3 is (x·s, y·s, 0, s), with x = offset.X + eye.irj(), y = offset.Y
    /// + eye.irk() and s = 1 / eye.irl(), so w becomes z·s + 1 and each point's z is moved onto x
    /// and y. Example: irj 1, irk 2, irl 2 and offset (3, 4) give s = 0.5 and row 3 = (2, 3, 0,
    /// 0.5); the point (0, 0, 2) then gets w = 2, and (4, 6, 0) / 2 = (2, 3, 0). An irl of 0 makes
    /// s infinite.
    /// </summary>
    public static Matrix4 CreateProjection(PointNode eye, PointF offset)
    {
        float x = offset.X + eye.irj();
        float y = offset.Y + eye.irk();
        float scale = 1f / eye.irl();
        return new Matrix4(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, x * scale, y * scale, 0f, scale, 0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Puts (cos/2, sin/2) of π minus aizb(angle) into m31 and m32, with m33 set to 0, so a point
    /// becomes (x + z·cos/2, y + z·sin/2, 0): z is laid along a direction at half length. Example:
    /// if aizb returns 0, the angle is π and the point (0, 0, 2) maps to about (−1, 0, 0).
    /// </summary>
    public static Matrix4 CreateRotation(float angle)
    {
        float radians = (float)(Math.PI - (double)MathHelper2.aizb(angle));
        float cos = (float)Math.Cos(radians) / 2f;
        float sin = (float)Math.Sin(radians) / 2f;
        return new Matrix4(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, cos, sin, 0f, 0f, 0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Adds to the existing offset only when bit 1 is set; otherwise it overwrites m41–m43, which
    /// are zero whenever the mask is in step. UpdateType is not called, so bit 1 stays set even for
    /// a zero offset.
    /// </summary>
    public void Translate(float x, float y, float z)
    {
        if ((matrixType & 1) == 1)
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
            matrixType |= 1;
        }
    }

    /// <summary>
    /// The Y rotation is applied before the X rotation; since rotations don't commute, swapping the
    /// calls changes the result. A zero angle skips its step.
    /// </summary>
    public void Rotate(float angleX, float angleY)
    {
        if (angleY != 0f)
        {
            RotateY(angleY);
        }
        if (angleX != 0f)
        {
            RotateX(angleX);
        }
    }

    /// <summary>
    /// Mixes columns 2 and 3 of all four rows, so the rotation acts after what the matrix already
    /// did. When cos is exactly 1 nothing would change, so the work and the mask rebuild are
    /// skipped.
    /// </summary>
    private void RotateX(float angle)
    {
        double radians = MathHelper2.aizb(angle);
        double sin = Math.Sin(radians);
        double cos = Math.Cos(radians);
        if (cos != 1.0)
        {
            float first = m12;
            float second = m13;
            m12 = (float)(cos * (double)first - sin * (double)second);
            m13 = (float)(sin * (double)first + cos * (double)second);
            first = m22;
            second = m23;
            m22 = (float)(cos * (double)first - sin * (double)second);
            m23 = (float)(sin * (double)first + cos * (double)second);
            first = m32;
            second = m33;
            m32 = (float)(cos * (double)first - sin * (double)second);
            m33 = (float)(sin * (double)first + cos * (double)second);
            first = m42;
            second = m43;
            m42 = (float)(cos * (double)first - sin * (double)second);
            m43 = (float)(sin * (double)first + cos * (double)second);
            UpdateType();
        }
    }

    /// <summary>
    /// Same scheme as RotateX, but it mixes columns 1 and 3, and the sine sign sits on the other
    /// term.
    /// </summary>
    private void RotateY(float angle)
    {
        double radians = MathHelper2.aizb(angle);
        double sin = Math.Sin(radians);
        double cos = Math.Cos(radians);
        if (cos != 1.0)
        {
            float first = m11;
            float second = m13;
            m11 = (float)(cos * (double)first + sin * (double)second);
            m13 = (float)(0.0 - sin * (double)first + cos * (double)second);
            first = m21;
            second = m23;
            m21 = (float)(cos * (double)first + sin * (double)second);
            m23 = (float)(0.0 - sin * (double)first + cos * (double)second);
            first = m31;
            second = m33;
            m31 = (float)(cos * (double)first + sin * (double)second);
            m33 = (float)(0.0 - sin * (double)first + cos * (double)second);
            first = m41;
            second = m43;
            m41 = (float)(cos * (double)first + sin * (double)second);
            m43 = (float)(0.0 - sin * (double)first + cos * (double)second);
            UpdateType();
        }
    }

    /// <summary>
    /// Rewrites entries in place. end is clamped to the array length, so an oversized count stops
    /// at the last element, and a zero or negative count does nothing. start itself is not checked.
    /// </summary>
    public void TransformRange(PointNode[] points, int start, int count)
    {
        int end = start + count;
        if (end > points.Length)
        {
            end = points.Length;
        }
        for (int i = start; i < end; i++)
        {
            points[i] = TransformPoint(points[i]);
        }
    }

    public PointNode TransformPoint(PointNode point)
    {
        PointNode result = new PointNode(point.irj(), point.irk(), point.irl());
        int type = matrixType;
        float x = result.irj();
        float y = result.irk();
        float z = result.irl();
        // w is the fourth output; with neither bit 8 nor bit 16 set, the last column is (0, 0, 0,
        // 1) and w is 1.
        float w;
        if ((type & 24) == 0)
        {
            w = 1f;
        }
        else
        {
            w = x * m14 + y * m24 + z * m34 + m44;
        }
        // A zero w would divide by zero, so the input coordinates are returned unchanged instead.
        if (w == 0f)
        {
            return new PointNode(x, y, z);
        }
        // The low three bits choose a formula that drops terms known to be 0 or 1. Case 2 uses
        // only the diagonal, and case 4 only the off-diagonal entries, because UpdateType sets bit
        // 4 alone only when m11, m22 and m33 are all zero.
        switch (type & 7)
        {
            case 0:
                break;
            case 1:
                result = new PointNode(x + m41, y + m42, z + m43);
                break;
            case 2:
                result = new PointNode(x * m11, y * m22, z * m33);
                break;
            case 3:
                result = new PointNode(x * m11 + m41, y * m22 + m42, z * m33 + m43);
                break;
            case 4:
                result = new PointNode(y * m21 + z * m31, x * m12 + z * m32, x * m13 + y * m23);
                break;
            case 5:
                result = new PointNode(y * m21 + z * m31 + m41, x * m12 + z * m32 + m42, x * m13 + y * m23 + m43);
                break;
            case 6:
                result = new PointNode(x * m11 + y * m21 + z * m31, x * m12 + y * m22 + z * m32, x * m13 + y * m23 + z * m33);
                break;
            case 7:
                result = new PointNode(x * m11 + y * m21 + z * m31 + m41, x * m12 + y * m22 + z * m32 + m42, x * m13 + y * m23 + z * m33 + m43);
                break;
            default:
                ThrowInvalidState();
                break;
        }
        // Dividing by w applies the perspective part; a w of 1 leaves the values as they are.
        result.irj(result.irj() / w);
        result.irk(result.irk() / w);
        result.irm(result.irl() / w);
        return result;
    }

    public void TransformPoints(PointNode[] points)
    {
        TransformRange(points, 0, points.Length);
    }

    /// <summary>
    /// Replaces this with this × other, so other's transform takes effect after this one's: each
    /// new row is the old row times other. The shortcuts are chosen from this matrix's mask, and a
    /// null other is ignored.
    /// </summary>
    public void Multiply(Matrix4 other)
    {
        if (other == null)
        {
            return;
        }
        int type = matrixType;
        int otherType = other.matrixType;
        float o11 = other.m11;
        float o21 = other.m21;
        float o31 = other.m31;
        float o41 = other.m41;
        float o12 = other.m12;
        float o22 = other.m22;
        float o32 = other.m32;
        float o42 = other.m42;
        float o13 = other.m13;
        float o23 = other.m23;
        float o33 = other.m33;
        float o43 = other.m43;
        float o14 = other.m14;
        float o24 = other.m24;
        float o34 = other.m34;
        float o44 = other.m44;
        float a;
        float b;
        float c;
        float d;
        // When there is no offset and m44 is 1, row 4 is (0, 0, 0, 1), so the product's row 4 is
        // simply other's row 4.
        if ((type & 17) == 0)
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
        // Bits 2 and 4 pick how rows 1–3 are built: case 0 copies other's rows, case 2 scales them
        // by the diagonal, case 4 uses only the off-diagonal entries, and case 6 does the full
        // product.
        switch (type & 6)
        {
            case 0:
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
                // This path returns without UpdateType and ORs other's bits into the mask instead.
                matrixType |= otherType;
                return;
            case 2:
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
            case 4:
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
            case 6:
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
        // The mask is rebuilt from the new values.
        UpdateType();
    }

    /// <summary>
    /// The mask is copied after construction and overrides the one the constructor derived, so a
    /// bit 1 that Translate left with a zero offset carries over.
    /// </summary>
    public Matrix4 Clone()
    {
        return new Matrix4(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44)
        {
            matrixType = matrixType
        };
    }

    /// <summary>
    /// Rebuilds the mask from scratch. Off-diagonal entries give 6, or 4 alone when m11, m22 and
    /// m33 are all zero; bit 2 alone is set only when there are no off-diagonal entries and the
    /// diagonal isn't all ones. Example: a diagonal of (2, 2, 1) with nothing else gives 2.
    /// </summary>
    private void UpdateType()
    {
        matrixType = 0;
        if (m41 != 0f || m42 != 0f || m43 != 0f)
        {
            matrixType |= 1;
        }
        if (m14 != 0f || m24 != 0f || m34 != 0f)
        {
            matrixType |= 8;
        }
        if (m44 != 1f)
        {
            matrixType |= 16;
        }
        if (m21 != 0f || m31 != 0f || m12 != 0f || m32 != 0f || m13 != 0f || m23 != 0f)
        {
            if (m11 != 0f || m22 != 0f || m33 != 0f)
            {
                matrixType |= 6;
            }
            else
            {
                matrixType |= 4;
            }
        }
        else if (m11 != 1f || m22 != 1f || m33 != 1f)
        {
            matrixType |= 2;
        }
    }

    /// <summary>
    /// Restores identity with mask 0, the same state the default constructor produces.
    /// </summary>
    public void Reset()
    {
        m11 = m22 = m33 = m44 = 1f;
        m21 = m31 = m41 = m12 = m32 = m42 = m13 = m23 = m43 = m14 = m24 = m34 = 0f;
        matrixType = 0;
    }

    /// <summary>
    /// Throws ExecutionEngineException with a message text returned by PdfNamedAction.b.
    /// </summary>
    private void ThrowInvalidState()
    {
        throw new ExecutionEngineException(PdfNamedAction.b("ở\u019b\u0195Ƣ¬ĥƤƤư·®ª.¨Ɨ.²ƩĥƬƢƨƦ", 0));
    }
}
