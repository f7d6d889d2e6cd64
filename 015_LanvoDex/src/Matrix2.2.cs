/// <summary>
/// Holds a 4×4 float transform applied to TextPoint row vectors, plus a bit set recording which
/// groups of elements differ from identity. The factory methods build screen and angle-based
/// projections. Translate, RotateByAngles and Multiply change the matrix in place, and
/// TransformPoint, TransformPoints and TransformPointRange apply it. TransformPoint and Multiply
/// choose shortcut formulas from the bit set, so each method that changes elements ends by
/// recomputing or setting the flags. Reset returns to identity, and Clone copies elements and flags
/// together.
/// </summary>
internal class Matrix2
{
    #region Fields

    /// <summary>
    /// Bits of type. TransformPoint and Multiply also test them through literal masks: 24 is
    /// Perspective|Homogeneous, 17 is Translate|Homogeneous, 6 is Scale|Rotate and 7 is the low
    /// three bits.
    /// </summary>
    private const int IdentityFlag     = 0x00;
    
    private const int TranslateFlag = 0x01;

    private const int ScaleFlag     = 0x02;

    private const int RotateFlag   = 0x04;

    private const int PerspectiveFlag = 0x08;

    private const int HomogeneousFlag   = 0x10;

    /// <summary>
    /// Elements are named by row, then column. Points are row vectors on the left, so x' = x*m11 +
    /// y*m21 + z*m31 + m41. Row 4 holds the translation and column 4 gives the divisor w.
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
    /// Flag bits for the element groups that differ from identity. A value of 0 means identity, and
    /// TransformPoint then returns a plain copy.
    /// </summary>
    private int type;

    #endregion

    #region Constructors

    public Matrix2()
    {
        // The other elements default to zero and type to 0, which already describes identity, so
        // UpdateType is not needed here.
        m11 = m22 = m33 = m44 = 1.0f;
    }
    
    public Matrix2(float a11, float a12, float a13, float a14, float a21, float a22, float a23, float a24,
                  float a31, float a32, float a33, float a34, float a41, float a42, float a43, float a44)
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
        // Arguments arrive row by row, and the flags are derived from the final values.
        UpdateType();
    }

    #endregion



    #region Methods

    /// <summary>
    /// Puts the offset point divided by its z into row 3 and 1/z into m34, so an input's z both
    /// shifts it and feeds w. Example: point (10,20,2) with origin (0,0) gives m31 = 5, m32 = 10
    /// and m34 = 0.5. Transforming (1,1,4) then yields (21,41,0) with w = 3, giving (7, 13.67, 0).
    /// A point z of 0 makes the scale infinite.
    /// </summary>
    public static Matrix2 CreateScreenTransform(TextPoint point, System.Drawing.PointF origin)
    {
        float x = origin.X + point.GetX();
        float y = origin.Y + point.GetY();
        float scale = 1f / point.GetZ();
        return new Matrix2(1f, 0.0f, 0.0f, 0.0f, 0.0f, 1f, 0.0f, 0.0f, x * scale, y * scale, 0.0f, scale, 0.0f, 0.0f, 0.0f, 1f);
    }
    
    /// <summary>
    /// Maps z onto x and y at half length along the direction of π minus the converted angle, and
    /// drops z because m33 is 0. If ToRadians(0) is 0, angle 0 gives row 3 = (-0.5, about 0), so
    /// (0,0,2) maps to about (-1,0,0).
    /// </summary>
    public static Matrix2 CreateFromAngle(float angle)
    {
        float radians = (float)(System.Math.PI - AngleMath.ToRadians(angle));
        float cos = (float)System.Math.Cos(radians) / 2f;
        float sin = (float)System.Math.Sin(radians) / 2f;
        return new Matrix2(1f, 0.0f, 0.0f, 0.0f, 0.0f, 1f, 0.0f, 0.0f, cos, sin, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1f);
    }
    
    /// <summary>
    /// Adds to the existing offset when the translate bit is set. Otherwise it overwrites the
    /// offset and sets the bit directly, without UpdateType, so that TransformPoint starts adding
    /// the offset.
    /// </summary>
    public void Translate(float x, float y, float z)
    {
        if ((type & 1) == 1)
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
            type |= 1;
        }
    }
    
    /// <summary>
    /// Applies Y before X and skips either one for an exact zero angle. Rotations do not commute,
    /// so swapping the two calls would give a different matrix.
    /// </summary>
    public void RotateByAngles(float angleX, float angleY)
    {
        if (angleY != 0.0)
        {
            RotateY(angleY);
        }
        
        if (angleX != 0.0)
        {
            RotateX(angleX);
        }
    }
    
    /// <summary>
    /// Post-multiplies by a rotation about x: in every row, columns 2 and 3 are rotated as a pair,
    /// while column 1 and the w column stay untouched.
    /// </summary>
    private void RotateX(float angle)
    {
        double radians = AngleMath.ToRadians(angle);
        double sin = System.Math.Sin(radians);
        double cos = System.Math.Cos(radians);
        // An angle whose cosine is exactly 1 leaves the matrix unchanged, so the work and the flag
        // update are skipped.
        if (cos == 1.0)
            return;
        float first1 = m12;
        float second1 = m13;
        m12 = (float)(cos * first1 - sin * second1);
        m13 = (float)(sin * first1 + cos * second1);
        float first2 = m22;
        float second2 = m23;
        m22 = (float)(cos * first2 - sin * second2);
        m23 = (float)(sin * first2 + cos * second2);
        float first3 = m32;
        float second3 = m33;
        m32 = (float)(cos * first3 - sin * second3);
        m33 = (float)(sin * first3 + cos * second3);
        float first4 = m42;
        float second4 = m43;
        m42 = (float)(cos * first4 - sin * second4);
        m43 = (float)(sin * first4 + cos * second4);
        // Rotation can move weight from diagonal to off-diagonal entries, so the flags are
        // recomputed.
        UpdateType();
    }
    
    /// <summary>
    /// Same scheme as RotateX, but it pairs columns 1 and 3, with the sine signs set for a rotation
    /// about y.
    /// </summary>
    private void RotateY(float angle)
    {
        double radians = AngleMath.ToRadians(angle);
        double sin = System.Math.Sin(radians);
        double cos = System.Math.Cos(radians);
        if (cos == 1.0)
            return;
        float first1 = m11;
        float second1 = m13;
        m11 = (float)(cos * first1 + sin * second1);
        m13 = (float)(-sin * first1 + cos * second1);
        float first2 = m21;
        float second2 = m23;
        m21 = (float)(cos * first2 + sin * second2);
        m23 = (float)(-sin * first2 + cos * second2);
        float first3 = m31;
        float second3 = m33;
        m31 = (float)(cos * first3 + sin * second3);
        m33 = (float)(-sin * first3 + cos * second3);
        float first4 = m41;
        float second4 = m43;
        m41 = (float)(cos * first4 + sin * second4);
        m43 = (float)(-sin * first4 + cos * second4);
        UpdateType();
    }
    
    /// <summary>
    /// Replaces elements in place from start up to start+count, clamping the end to the array
    /// length. Example: with length 5, start 3 and count 10, only indices 3 and 4 are transformed.
    /// </summary>
    public void TransformPointRange(TextPoint[] points, int start, int count)
    {
        int length = start + count;
        if (length > points.Length)
            length = points.Length;
        for (int index = start; index < length; ++index)
            points[index] = TransformPoint(points[index]);
    }
    
    public TextPoint TransformPoint(TextPoint point)
    {
        // The argument is only read, and the result is always a new TextPoint.
        TextPoint textPoint = new TextPoint(point.GetX(), point.GetY(), point.GetZ());
        int flags = type;
        float x = textPoint.GetX();
        float y = textPoint.GetY();
        float z = textPoint.GetZ();
        float w;
        // Without the perspective or homogeneous bits, w is 1 and the final division changes
        // nothing.
        if ((flags & 24) == 0)
        {
            w = 1f;
        }
        else
        {
            w = (x * m14 + y * m24 + z * m34 + m44);
        }
        
        // A zero w would mean dividing by zero, so the input coordinates are returned
        // untransformed.
        if (w == 0.0)
        {
            return new TextPoint(x, y, z);
        }
        
        // Only the translate, scale and rotate bits choose the formula. A value of 0 matches no
        // case and keeps the copy.
        flags &= 7;
        switch (flags)
        {
            case 1:
                textPoint = new TextPoint(x + m41, y + m42, z + m43);
                break;
            // Scale alone means every off-diagonal entry is zero, leaving one product per axis.
            case 2:
                textPoint = new TextPoint(x * m11, y * m22, z * m33);
                break;
            case 3:
                textPoint = new TextPoint(x * m11 + m41, y * m22 + m42, z * m33 + m43);
                break;
            // Rotate without scale is set only when m11, m22 and m33 are all zero, so the diagonal
            // terms are left out.
            case 4:
                textPoint = new TextPoint(y * m21 + z * m31, x * m12 + z * m32, x * m13 + y * m23);
                break;
            case 5:
                textPoint = new TextPoint(y * m21 + z * m31 + m41, x * m12 + z * m32 + m42, x * m13 + y * m23 + m43);
                break;
            case 6:
                textPoint = new TextPoint(x * m11 + y * m21 + z * m31, x * m12 + y * m22 + z * m32, x * m13 + y * m23 + z * m33);
                break;
            case 7:
                textPoint = new TextPoint(x * m11 + y * m21 + z * m31 + m41, x * m12 + y * m22 + z * m32 + m42, x * m13 + y * m23 + z * m33 + m43);
                break;
        }
        textPoint.SetX(textPoint.GetX() / w);
        textPoint.SetY(textPoint.GetY() / w);
        textPoint.SetZ(textPoint.GetZ() / w);
        return textPoint;
    }
    
    public void TransformPoints(TextPoint[] points)
    {
        TransformPointRange(points, 0, points.Length);
    }
    
    /// <summary>
    /// Replaces this matrix with this × other, so a point goes through this first and then through
    /// other. The current flags decide how much of each row takes part. A null argument leaves the
    /// matrix unchanged.
    /// </summary>
    public void Multiply(Matrix2 other)
    {
        if (other == null)
            return;
        int flags = type;
        int otherFlags = other.type;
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
        
        // With the translate and homogeneous bits clear, row 4 is (0,0,0,1), so the product's row
        // 4 is simply other's row 4.
        if ((flags & 17) == 0)
        {
            m41 = o41;
            m42 = o42;
            m43 = o43;
            m44 = o44;
        }
        else
        {
            float r1 = m41;
            float r2 = m42;
            float r3 = m43;
            float r4 = m44;
            m41 = r1 * o11 + r2 * o21 + r3 * o31 + r4 * o41;
            m42 = r1 * o12 + r2 * o22 + r3 * o32 + r4 * o42;
            m43 = r1 * o13 + r2 * o23 + r3 * o33 + r4 * o43;
            m44 = r1 * o14 + r2 * o24 + r3 * o34 + r4 * o44;
        }
        
        // Rows 1 to 3 are combined with other's first three rows, using only those of the first
        // three columns that the scale and rotate bits allow to be nonzero.
        switch (flags & 6)
        {
            // No scale or rotate: other's first three rows are copied and other's flags are merged
            // in, returning before UpdateType.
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
                type |= otherFlags;
                return;
            // Scale only: each row holds just its diagonal entry, so it becomes that entry times
            // other's matching row.
            case 2:
                float s1 = m11;
                m11 = s1 * o11;
                m12 = s1 * o12;
                m13 = s1 * o13;
                m14 = s1 * o14;
                float s2 = m22;
                m21 = s2 * o21;
                m22 = s2 * o22;
                m23 = s2 * o23;
                m24 = s2 * o24;
                float s3 = m33;
                m31 = s3 * o31;
                m32 = s3 * o32;
                m33 = s3 * o33;
                m34 = s3 * o34;
                break;
            // Rotate only: the diagonal is zero, so each row mixes the two other rows of other.
            case 4:
                float a12 = m12;
                float a13 = m13;
                m11 = a12 * o21 + a13 * o31;
                m12 = a12 * o22 + a13 * o32;
                m13 = a12 * o23 + a13 * o33;
                m14 = a12 * o24 + a13 * o34;
                float a21 = m21;
                float a23 = m23;
                m21 = a21 * o11 + a23 * o31;
                m22 = a21 * o12 + a23 * o32;
                m23 = a21 * o13 + a23 * o33;
                m24 = a21 * o14 + a23 * o34;
                float a31 = m31;
                float a32 = m32;
                m31 = a31 * o11 + a32 * o21;
                m32 = a31 * o12 + a32 * o22;
                m33 = a31 * o13 + a32 * o23;
                m34 = a31 * o14 + a32 * o24;
                break;
            // General case: full 3×3 combination of each row with other's first three rows.
            case 6:
                float b11 = m11;
                float b12 = m12;
                float b13 = m13;
                m11 = b11 * o11 + b12 * o21 + b13 * o31;
                m12 = b11 * o12 + b12 * o22 + b13 * o32;
                m13 = b11 * o13 + b12 * o23 + b13 * o33;
                m14 = b11 * o14 + b12 * o24 + b13 * o34;
                float b21 = m21;
                float b22 = m22;
                float b23 = m23;
                m21 = b21 * o11 + b22 * o21 + b23 * o31;
                m22 = b21 * o12 + b22 * o22 + b23 * o32;
                m23 = b21 * o13 + b22 * o23 + b23 * o33;
                m24 = b21 * o14 + b22 * o24 + b23 * o34;
                float b31 = m31;
                float b32 = m32;
                float b33 = m33;
                m31 = b31 * o11 + b32 * o21 + b33 * o31;
                m32 = b31 * o12 + b32 * o22 + b33 * o32;
                m33 = b31 * o13 + b32 * o23 + b33 * o33;
                m34 = b31 * o14 + b32 * o24 + b33 * o34;
                break;
        }
        
        UpdateType();
    }
    
    public void Reset()
    {
        m11 = m22 = m33 = m44 = 1f;
        m21 = m31 = m41 = m12 = m32 = m42 = m13 = m23 = m43 = m14 = m24 = m34 = 0;
        type = 0;
    }
    
    public Matrix2 Clone()
    {
        Matrix2 textTransform = new Matrix2(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44);
        // The constructor recomputes flags from the elements. Copying type afterwards keeps the
        // source's flags exactly, including bits set by Translate or merged in Multiply.
        textTransform.type = type;
        return textTransform;
    }
    
    /// <summary>
    /// Rebuilds the flags from the element values with exact comparisons, so tiny rounding residues
    /// still count as nonzero.
    /// </summary>
    private void UpdateType()
    {
        type = 0;
        
        // Translation components.
        if (m41 != 0.0 || m42 != 0.0 || m43 != 0.0)
            type |= TranslateFlag;
        
        // Perspective components.
        if (m14 != 0.0 || m24 != 0.0 || m34 != 0.0)
            type |= PerspectiveFlag;
        
        // Homogeneous scale component.
        if (m44 != 1.0)
            type |= HomogeneousFlag;
        
        // Off-diagonal components, otherwise the diagonal scale.
        if (m21 != 0.0 || m31 != 0.0 || m12 != 0.0 || m32 != 0.0 || m13 != 0.0 || m23 != 0.0)
        {
            // Rotate is set alone only when the whole diagonal is zero, and the rotate-only
            // formulas in TransformPoint and Multiply depend on that.
            if (m11 != 0.0 || m22 != 0.0 || m33 != 0.0)
                type |= ScaleFlag | RotateFlag;
            else
                type |= RotateFlag;
        }
        else if (m11 != 1.0 || m22 != 1.0 || m33 != 1.0)
        {
            // No off-diagonal entries with a diagonal other than all ones is a pure scale.
            type |= ScaleFlag;
        }
    }
    #endregion
}
