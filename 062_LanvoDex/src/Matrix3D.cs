using System;
using System.Drawing;

/// <summary>
/// Wrapper class for representing 4x4 transformation matrices.
/// </summary>
class Matrix3D
{
    public Matrix3D()
    {
        m11 = m22 = m33 = m44 = 1;
    }
    public Matrix3D(float m11, float m12, float m13, float m14, float m21,
        float m22, float m23, float m24, float m31, float m32,
        float m33, float m34, float m41, float m42, float m43, float m44)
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
        this.m41 = m41;
        this.m42 = m42;
        this.m43 = m43;
        this.m44 = m44;
        UpdateFlags();
    }

    /// <summary>
    /// Returns a transformation matrix that provides a perspective
    /// projection of the original coordinate space onto the x-y plane.
    /// </summary>
    /// <param name="cp">A sprἇ instance representing the direction 
    /// of projection.</param>
    /// <param name="viewPoint">The point in the x-y plane the projection is taken from.</param>
    /// <returns>A Matrix3D instance with a projection transformation.</returns>
    public static Matrix3D CreatePerspective(sprἇ cp, PointF viewPoint)
    {
        //Coordinates in the x-y plane.
        float x = viewPoint.X + cp.RotationX();
        float y = viewPoint.Y + cp.RotationY();
        //We use this twice, so save processor cycles and compute it once.
        float denom = 1f / cp.RotationZ();

        return new Matrix3D(
            1, 0, 0, 0, 0, 1, 0, 0,
            x * denom, y * denom, 0, denom,
            0, 0, 0, 1);
    }

    /// <summary>
    /// Returns a transformation matrix that maps the z-axis onto the x-y plane 
    /// at the specified angle, giving an oblique view of a 3-dimensional 
    /// coordinate space.
    /// </summary>
    /// <param name="angle">The angle of the z-axis, in degrees.</param>
    /// <returns>A Matrix3D with the oblique transformation.</returns>
    public static Matrix3D CreateRotationOffset(float angle)
    {
        //The coefficients that we need are the cosine of the angle
        //and the sine of the angle.
        float a = (float)(Math.PI - MathUtil.DegreesToRadians(angle));
        float cos = (float)Math.Cos(a) / 2f;
        float sin = (float)Math.Sin(a) / 2f;

        return new Matrix3D(
            1, 0, 0, 0, 0, 1, 0, 0,
            cos, sin, 0, 0, 0, 0, 0, 1);
    }

    /// <summary>
    /// Translates the coordinate space by the specified amount.
    /// </summary>
    public void Translate(float x, float y, float z)
    {
        if ((flags & TypeTranslation) == TypeTranslation)
        {
            this.m41 += x;
            this.m42 += y;
            this.m43 += z;
        }
        else
        {
            this.m41 = x;
            this.m42 = y;
            this.m43 = z;
            flags |= TypeTranslation;
        }
    }

    /// <summary>
    /// Rotates the coordinates about the y-axis and then about the x-axis 
    /// by the specified angles in degrees.
    /// </summary>
    /// <param name="angleX">The angle of rotation about the x-axis, in degrees.</param>
    /// <param name="angleY">The angle of rotation about the y-axis, in degrees.</param>
    public void ApplyRotation(float angleX, float angleY)
    {
        if (angleY != 0)
        {
            RotateY(angleY);
        }
        if (angleX != 0)
        {
            RotateX(angleX);
        }
    }

    /// <summary>
    /// Rotates the coordinates about the x-axis by the specified angle in degrees.
    /// </summary>
    /// <param name="angle">The angle of rotation, in degrees.</param>
    private void RotateX(float angle)
    {
        //Transform the angle in degrees into an angle in radians.
        double a = MathUtil.DegreesToRadians(angle);

        //Get the sin and cos coeffecients from the new angle
        double sin = Math.Sin(a);
        double cos = Math.Cos(a);

        if (cos == 1)
        {
            return;
        }

        float t0 = m12;
        float t1 = m13;
        m12 = (float)(cos * t0 - sin * t1);
        m13 = (float)(sin * t0 + cos * t1);

        t0 = m22;
        t1 = m23;
        m22 = (float)(cos * t0 - sin * t1);
        m23 = (float)(sin * t0 + cos * t1);

        t0 = m32;
        t1 = m33;
        m32 = (float)(cos * t0 - sin * t1);
        m33 = (float)(sin * t0 + cos * t1);

        t0 = m42;
        t1 = m43;
        m42 = (float)(cos * t0 - sin * t1);
        m43 = (float)(sin * t0 + cos * t1);

        UpdateFlags();
    }

    /// <summary>
    /// Rotates the coordinates about the y-axis by the specified angle in degrees.
    /// </summary>
    /// <param name="angle">The angle of rotation, in degrees.</param>
    private void RotateY(float angle)
    {
        //Transform the angle in degrees into an angle in radians.
        double a = MathUtil.DegreesToRadians(angle);

        //Get the sin and cos coeffecients from the new angle
        double sin = Math.Sin(a);
        double cos = Math.Cos(a);

        if (cos == 1)
        {
            return;
        }

        float t0 = m11;
        float t1 = m13;
        m11 = (float)(cos * t0 + sin * t1);
        m13 = (float)(-sin * t0 + cos * t1);

        t0 = m21;
        t1 = m23;
        m21 = (float)(cos * t0 + sin * t1);
        m23 = (float)(-sin * t0 + cos * t1);

        t0 = m31;
        t1 = m33;
        m31 = (float)(cos * t0 + sin * t1);
        m33 = (float)(-sin * t0 + cos * t1);

        t0 = m41;
        t1 = m43;
        m41 = (float)(cos * t0 + sin * t1);
        m43 = (float)(-sin * t0 + cos * t1);

        UpdateFlags();
    }

    /// <summary>
    /// Transforms a range of the given array of points by this Matrix3D.
    /// </summary>
    /// <param name="pointarray">The array of sprἇ instances to transform</param>
    /// <param name="startIndex">The start index into the list.</param>
    /// <param name="count">The number of points to transform.</param>
    public void TransformPoints(sprἇ[] pointarray, int startIndex, int count)
    {
        int end = startIndex + count;
        if (end > pointarray.Length)
        {
            end = pointarray.Length;
        }
        for (int i = startIndex; i < end; i++)
        {
            pointarray[i] = this.TransformPoint(pointarray[i]);
        }
    }

    /// <summary>
    /// Performs the geometric transformation specified by this Matrix3D 
    /// on <paramref name="pointa"/> and returns the result.
    /// </summary>
    /// <param name="pointa">The sprἇ to transform.</param>
    /// <returns>The transformed sprἇ.</returns>
    public sprἇ TransformPoint(sprἇ pointa)
    {
        sprἇ pointb = new sprἇ(pointa.RotationX(), pointa.RotationY(), pointa.RotationZ());
        int type = flags;
        float x = pointb.RotationX();
        float y = pointb.RotationY();
        float z = pointb.RotationZ();

        float w;
        if ((type & (TypePerspective | TypeScaleW)) == 0)
        {
            w = 1f;
        }
        else
        {
            w = x * m14 + y * m24 + z * m34 + m44;
        }

        if (w == 0)
        {
            return new sprἇ(x, y, z);
        }

        switch (type & (TypeTranslation | TypeScale | TypeRotation))
        {
            case TypeIdentity:
                break;
            case TypeTranslation:
                pointb = new sprἇ(x + m41, y + m42, z + m43);
                break;
            case TypeScale:
                pointb = new sprἇ(x * m11, y * m22, z * m33);
                break;
            case TypeScale | TypeTranslation:
                pointb = new sprἇ(x * m11 + m41, y * m22 + m42, z * m33 + m43);
                break;
            case TypeRotation:
                pointb = new sprἇ(y * m21 + z * m31,
                    x * m12 + z * m32,
                    x * m13 + y * m23);
                break;
            case TypeRotation | TypeTranslation:
                pointb = new sprἇ(y * m21 + z * m31 + m41,
                    x * m12 + z * m32 + m42,
                    x * m13 + y * m23 + m43);
                break;
            case TypeScale | TypeRotation:
                //New coordinate space
                pointb = new sprἇ(x * m11 + y * m21 + z * m31,
                    x * m12 + y * m22 + z * m32,
                    x * m13 + y * m23 + z * m33);
                break;
            case TypeScale | TypeRotation | TypeTranslation:
                pointb = new sprἇ(x * m11 + y * m21 + z * m31 + m41,
                    x * m12 + y * m22 + z * m32 + m42,
                    x * m13 + y * m23 + z * m33 + m43);
                break;
            default:
                ThrowInvalidState();
                break;
        }

        pointb.RotationX(pointb.RotationX() / w);
        pointb.RotationY(pointb.RotationY() / w);
        pointb.RotationZ(pointb.RotationZ() / w);
        return pointb;
    }

    /// <summary>
    /// Transforms the given array of points by this Matrix3D.
    /// </summary>
    /// <param name="pointa">The array of sprἇ instances to transform</param>
    public void TransformPoints(sprἇ[] pointa)
    {
        this.TransformPoints(pointa, 0, pointa.Length);
    }

    /// <summary>
    /// Concatenates the transformation matrix represented by <paramref name="fleft"/>
    /// with this Matrix3D.  The result is:
    ///     this * <paramref name="fleft"/>
    /// </summary>
    /// <param name="fleft">The Matrix3D with which to concatenate this Matrix.</param>
    public void Multiply(Matrix3D fleft)
    {
        if (fleft == null)
        {
            return;
        }

        int type = flags;
        int leftType = fleft.flags;

        //Get all the coeffecients from left Matrix3D.
        float n11 = fleft.m11;
        float n21 = fleft.m21;
        float n31 = fleft.m31;
        float n41 = fleft.m41;
        float n12 = fleft.m12;
        float n22 = fleft.m22;
        float n32 = fleft.m32;
        float n42 = fleft.m42;
        float n13 = fleft.m13;
        float n23 = fleft.m23;
        float n33 = fleft.m33;
        float n43 = fleft.m43;
        float n14 = fleft.m14;
        float n24 = fleft.m24;
        float n34 = fleft.m34;
        float n44 = fleft.m44;

        float a, b, c, d;

        if ((type & (TypeTranslation | TypeScaleW)) == 0)
        {
            m41 = n41;
            m42 = n42;
            m43 = n43;
            m44 = n44;
        }
        else
        {
            a = m41;
            b = m42;
            c = m43;
            d = m44;
            m41 = a * n11 + b * n21 + c * n31 + d * n41;
            m42 = a * n12 + b * n22 + c * n32 + d * n42;
            m43 = a * n13 + b * n23 + c * n33 + d * n43;
            m44 = a * n14 + b * n24 + c * n34 + d * n44;
        }

        switch (type & (TypeScale | TypeRotation))
        {
            case TypeIdentity:
                m11 = n11;
                m12 = n12;
                m13 = n13;
                m14 = n14;
                m21 = n21;
                m22 = n22;
                m23 = n23;
                m24 = n24;
                m31 = n31;
                m32 = n32;
                m33 = n33;
                m34 = n34;
                flags |= leftType;
                return;
            case TypeScale:
                a = m11;
                m11 = a * n11;
                m12 = a * n12;
                m13 = a * n13;
                m14 = a * n14;
                a = m22;
                m21 = a * n21;
                m22 = a * n22;
                m23 = a * n23;
                m24 = a * n24;
                a = m33;
                m31 = a * n31;
                m32 = a * n32;
                m33 = a * n33;
                m34 = a * n34;
                break;
            case TypeRotation:
                b = m12;
                c = m13;
                m11 = b * n21 + c * n31;
                m12 = b * n22 + c * n32;
                m13 = b * n23 + c * n33;
                m14 = b * n24 + c * n34;
                a = m21;
                c = m23;
                m21 = a * n11 + c * n31;
                m22 = a * n12 + c * n32;
                m23 = a * n13 + c * n33;
                m24 = a * n14 + c * n34;
                a = m31;
                b = m32;
                m31 = a * n11 + b * n21;
                m32 = a * n12 + b * n22;
                m33 = a * n13 + b * n23;
                m34 = a * n14 + b * n24;
                break;
            case TypeScale | TypeRotation:
                a = m11;
                b = m12;
                c = m13;
                m11 = a * n11 + b * n21 + c * n31;
                m12 = a * n12 + b * n22 + c * n32;
                m13 = a * n13 + b * n23 + c * n33;
                m14 = a * n14 + b * n24 + c * n34;
                a = m21;
                b = m22;
                c = m23;
                m21 = a * n11 + b * n21 + c * n31;
                m22 = a * n12 + b * n22 + c * n32;
                m23 = a * n13 + b * n23 + c * n33;
                m24 = a * n14 + b * n24 + c * n34;
                a = m31;
                b = m32;
                c = m33;
                m31 = a * n11 + b * n21 + c * n31;
                m32 = a * n12 + b * n22 + c * n32;
                m33 = a * n13 + b * n23 + c * n33;
                m34 = a * n14 + b * n24 + c * n34;
                break;
            default:
                ThrowInvalidState();
                break;
        }

        UpdateFlags();
    }

    /// <summary>
    /// Gets a new Matrix3D that is defined by the same values as this 
    /// matrix.
    /// </summary>
    public Matrix3D Clone()
    {
        Matrix3D clone = new Matrix3D(
            m11, m12, m13, m14, m21, m22, m23, m24,
            m31, m32, m33, m34, m41, m42, m43, m44);

        clone.flags = flags;
        return clone;
    }

    //Internal use only.
    private void UpdateFlags()
    {
        flags = TypeIdentity;

        if (m41 != 0 || m42 != 0 || m43 != 0)
        {
            flags |= TypeTranslation;
        }
        if (m14 != 0 || m24 != 0 || m34 != 0)
        {
            flags |= TypePerspective;
        }
        if (m44 != 1)
        {
            flags |= TypeScaleW;
        }

        if (m21 != 0 || m31 != 0 || m12 != 0 || m32 != 0 || m13 != 0 || m23 != 0)
        {
            if (m11 != 0 || m22 != 0 || m33 != 0)
            {
                flags |= TypeScale | TypeRotation;
            }
            else
            {
                flags |= TypeRotation;
            }
        }
        else if (m11 != 1 || m22 != 1 || m33 != 1)
        {
            flags |= TypeScale;
        }
    }

    /// <summary>
    /// Resets this Matrix3D to the identity matrix.
    /// </summary>
    public void SetIdentity()
    {
        m11 = m22 = m33 = m44 = 1;

        m21 = m31 = m41 = m12 = m32 = m42 = m13 = m23 = m43 = m14 = m24 = m34 = 0;

        flags = TypeIdentity;
    }

    private void ThrowInvalidState()
    {
        throw new ExecutionEngineException("This will never happen, only there to satisfy the compiler.");
    }

    float m11 = 0;
    float m21 = 0;
    float m31 = 0;
    float m41 = 0;
    float m12 = 0;
    float m22 = 0;
    float m32 = 0;
    float m42 = 0;

    float m13 = 0;
    float m23 = 0;
    float m33 = 0;
    float m43 = 0;
    float m14 = 0;
    float m24 = 0;
    float m34 = 0;
    float m44 = 0;

    /// <summary>
    /// Indicates which kinds of transformation this Matrix3D holds; zero for the identity matrix.
    /// </summary>
    int flags = 0;
    private const int TypeIdentity = 0;

    private const int TypeTranslation = 1;
    private const int TypeScale = 2;
    private const int TypeRotation = 4;
    private const int TypePerspective = 8;

    private const int TypeScaleW = 0x10;
}
