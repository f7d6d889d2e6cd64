/// <summary>
/// Holds a 4x4 float matrix with a set of flag bits recording which kinds of entries differ from
/// identity, so point transforms and multiplication can skip terms known to be zero or one. The
/// constructors, rotations and Multiply rebuild the flags through UpdateType after changing
/// entries. Translate sets its flag directly, and Clone copies the flags. TransformPoint picks a
/// formula by the translation, scale and rotation bits, and divides by a w term that is computed
/// only when a perspective or projection bit is set. Because the fast paths trust the flags, code
/// that writes entries must leave them consistent.
/// </summary>
internal class TransformMatrix2
{
    /// <summary>
    /// These are bit flags combined in matrixType; identity is the absence of every bit, so the
    /// code tests them with masks rather than equality.
    /// </summary>
    private const int TypeIdentity = 0;
    private const int TypeTranslation = 1;
    private const int TypeScale = 2;
    private const int TypeRotation = 4;
    private const int TypePerspective = 8;
    private const int TypeProjection = 16;
    /// <summary>
    /// Entry mRC is at row R, column C. The fourth column (m14, m24, m34) holds translation and the
    /// fourth row holds the perspective terms, as UpdateType reads them.
    /// </summary>
    private float m11;
    private float m12;
    private float m13;
    private float m14;
    private float m21;
    private float m22;
    private float m23;
    private float m24;
    private float m31;
    private float m32;
    private float m33;
    private float m34;
    private float m41;
    private float m42;
    private float m43;
    private float m44;
    /// <summary>
    /// Cached OR of the Type flags, valid only as of the last UpdateType, Translate, Multiply or
    /// Reset.
    /// </summary>
    private int matrixType;

    /// <summary>
    /// Only the diagonal is set; the other entries and matrixType keep their default zero.
    /// </summary>
    public TransformMatrix2()
    {
        m11 = m22 = m33 = m44 = 1;
    }

    /// <summary>
    /// Arguments arrive column by column (m11, m21, m31, m41 first), so callers must pass the first
    /// column before the second; flags are derived from the stored values afterwards.
    /// </summary>
    public TransformMatrix2(float m11, float m21, float m31, float m41, float m12, float m22, float m32, float m42, float m13, float m23, float m33, float m43, float m14, float m24, float m34, float m44)
    {
        this.m11 = m11;
        this.m21 = m21;
        this.m31 = m31;
        this.m41 = m41;
        this.m12 = m12;
        this.m22 = m22;
        this.m32 = m32;
        this.m42 = m42;
        this.m13 = m13;
        this.m23 = m23;
        this.m33 = m33;
        this.m43 = m43;
        this.m14 = m14;
        this.m24 = m24;
        this.m34 = m34;
        this.m44 = m44;
        UpdateType();
    }

    /// <summary>
    /// The center, offset by the vector's first two components, is multiplied by the reciprocal of
    /// the third and stored in m13 and m23, with that reciprocal in m43. For example, a third
    /// component of 2 gives scale 0.5, so center (10, 20) with zero offsets gives m13 = 5 and m23 =
    /// 10.
    /// </summary>
    public static TransformMatrix2 CreateCenteredScale(Vector3 vector, System.Drawing.PointF center)
    {
        float x = center.X + vector.idz();
        float y = center.Y + vector.iea();
        float scale = 1 / vector.ieb();
        return new TransformMatrix2(1F, 0F, 0F, 0F, 0F, 1F, 0F, 0F, x * scale, y * scale, 0F, scale, 0F, 0F, 0F, 1F);
    }

    public static TransformMatrix2 CreateRotation(float degrees)
    {
        // The angle is pi minus the value AngleUtil.afuh returns. Its cosine and sine, halved, go
        // into m13 and m23, and m33 is passed as zero.
        float angle = (float)(3.1415926535897931D - AngleUtil.afuh(degrees));
        return new TransformMatrix2(1F, 0F, 0F, 0F, 0F, 1F, 0F, 0F, (float)System.Math.Cos(angle) / 2F, (float)System.Math.Sin(angle) / 2F, 0F, 0F, 0F, 0F, 0F, 1F);
    }

    public void Translate(float x, float y, float z)
    {
        // With translation already flagged, the offsets add to the column; otherwise the column is
        // overwritten, which assumes it is zero whenever the flag is clear. UpdateType is not
        // called, so no other flag changes.
        if ((matrixType & TypeTranslation) == TypeTranslation)
        {
            m14 += x;
            m24 += y;
            m34 += z;
        }
        else
        {
            m14 = x;
            m24 = y;
            m34 = z;
            matrixType |= TypeTranslation;
        }
    }

    /// <summary>
    /// Applies y before x and skips either when exactly zero; both compose with the current entries
    /// rather than replacing them.
    /// </summary>
    public void SetRotation(float x, float y)
    {
        if (y != 0F)
        {
            RotateY(y);
        }

        if (x != 0F)
        {
            RotateX(x);
        }
    }

    private void RotateX(float degrees)
    {
        double radians = AngleUtil.afuh(degrees);
        double sin = System.Math.Sin(radians);
        double cos = System.Math.Cos(radians);
        // A cosine of exactly one leaves entries and flags untouched.
        if (cos == 1.0)
        {
            return;
        }

        // In each column the row-2 and row-3 entries are rotated as a pair; both old values are
        // saved first because each new value needs both of them.
        float first = m21;
        float second = m31;
        m21 = (float)(cos * first - sin * second);
        m31 = (float)(sin * first + cos * second);
        first = m22;
        second = m32;
        m22 = (float)(cos * first - sin * second);
        m32 = (float)(sin * first + cos * second);
        first = m23;
        second = m33;
        m23 = (float)(cos * first - sin * second);
        m33 = (float)(sin * first + cos * second);
        first = m24;
        second = m34;
        m24 = (float)(cos * first - sin * second);
        m34 = (float)(sin * first + cos * second);
        // Flags are rebuilt because rotation can move values into off-diagonal and translation
        // entries.
        UpdateType();
    }

    private void RotateY(float degrees)
    {
        double radians = AngleUtil.afuh(degrees);
        double sin = System.Math.Sin(radians);
        double cos = System.Math.Cos(radians);
        if (cos == 1.0)
        {
            return;
        }

        // Same pairing as RotateX, but it mixes rows 1 and 3 and puts the negative sine on row 3.
        float first = m11;
        float second = m31;
        m11 = (float)(cos * first + sin * second);
        m31 = (float)(-sin * first + cos * second);
        first = m12;
        second = m32;
        m12 = (float)(cos * first + sin * second);
        m32 = (float)(-sin * first + cos * second);
        first = m13;
        second = m33;
        m13 = (float)(cos * first + sin * second);
        m33 = (float)(-sin * first + cos * second);
        first = m14;
        second = m34;
        m14 = (float)(cos * first + sin * second);
        m34 = (float)(-sin * first + cos * second);
        UpdateType();
    }

    public void TransformPoints(Vector3[] points, int start, int count)
    {
        // The range is clipped at the array end, so a count past the end is tolerated; start
        // itself is not checked.
        int end = start + count;
        if (end > points.Length)
        {
            end = points.Length;
        }

        for (int i = start; i < end; i++)
        {
            points[i] = this.TransformPoint(points[i]);
        }
    }

    public Vector3 TransformPoint(Vector3 point)
    {
        // Works on a new vector, so the caller's point is not modified.
        Vector3 result = new Vector3(point.idz(), point.iea(), point.ieb());
        int type = matrixType;
        float x = result.idz();
        float y = result.iea();
        float z = result.ieb();
        float w;

        // For example, point (1, 2, 3) with m41 = 0.5, m42 = m43 = 0 and m44 = 1 gives w = 1.5.
        if ((type & (TypePerspective | TypeProjection)) == 0)
        {
            w = 1F;
        }
        else
        {
            w = x * m41 + y * m42 + z * m43 + m44;
        }

        // A zero w returns the input unchanged instead of dividing by zero below.
        if (w == 0F)
        {
            return new Vector3(x, y, z);
        }

        // Only the three affine bits choose the formula, and perspective bits affect w alone.
        // Terms whose flag is clear are left out, so the diagonal enters only when the scale bit
        // is set.
        switch (type & (TypeTranslation | TypeScale | TypeRotation))
        {
        case TypeIdentity:
            break;
        case TypeTranslation:
            result = new Vector3(x + m14, y + m24, z + m34);
            break;
        case TypeScale:
            result = new Vector3(x * m11, y * m22, z * m33);
            break;
        case TypeTranslation | TypeScale:
            result = new Vector3(x * m11 + m14, y * m22 + m24, z * m33 + m34);
            break;
        case TypeRotation:
            result = new Vector3(y * m12 + z * m13, x * m21 + z * m23, x * m31 + y * m32);
            break;
        case TypeTranslation | TypeRotation:
            result = new Vector3(y * m12 + z * m13 + m14, x * m21 + z * m23 + m24, x * m31 + y * m32 + m34);
            break;
        case TypeScale | TypeRotation:
            result = new Vector3(x * m11 + y * m12 + z * m13, x * m21 + y * m22 + z * m23, x * m31 + y * m32 + z * m33);
            break;
        case TypeTranslation | TypeScale | TypeRotation:
            result = new Vector3(x * m11 + y * m12 + z * m13 + m14, x * m21 + y * m22 + z * m23 + m24, x * m31 + y * m32 + z * m33 + m34);
            break;
        }

        // With w = 1 this division leaves the result unchanged.
        result.idz(result.idz() / w);
        result.iea(result.iea() / w);
        result.iec(result.ieb() / w);
        return result;
    }

    public void TransformPoints(Vector3[] points)
    {
        this.TransformPoints(points, 0, points.Length);
    }

    public void Multiply(TransformMatrix2 other)
    {
        // A null argument leaves this matrix unchanged.
        if (other == null)
        {
            return;
        }

        int type = matrixType;
        int otherType = other.matrixType;
        float o11 = other.m11;
        float o12 = other.m12;
        float o13 = other.m13;
        float o14 = other.m14;
        float o21 = other.m21;
        float o22 = other.m22;
        float o23 = other.m23;
        float o24 = other.m24;
        float o31 = other.m31;
        float o32 = other.m32;
        float o33 = other.m33;
        float o34 = other.m34;
        float o41 = other.m41;
        float o42 = other.m42;
        float o43 = other.m43;
        float o44 = other.m44;
        float v1, v2, v3, v4;

        // The result is other times this matrix, so other's transform acts after this one. Without
        // translation or projection bits, the fourth column is taken as (0, 0, 0, 1) and replaced
        // by other's fourth column.
        if ((type & (TypeTranslation | TypeProjection)) == 0)
        {
            m14 = o14;
            m24 = o24;
            m34 = o34;
            m44 = o44;
        }
        else
        {
            v1 = m14;
            v2 = m24;
            v3 = m34;
            v4 = m44;
            m14 = v1 * o11 + v2 * o12 + v3 * o13 + v4 * o14;
            m24 = v1 * o21 + v2 * o22 + v3 * o23 + v4 * o24;
            m34 = v1 * o31 + v2 * o32 + v3 * o33 + v4 * o34;
            m44 = v1 * o41 + v2 * o42 + v3 * o43 + v4 * o44;
        }

        // The first three columns are combined the same way, with the branch chosen by this
        // matrix's own bits so that known-zero terms are skipped.
        switch (type & (TypeScale | TypeRotation))
        {
        // For an identity upper block, other's first three columns are copied and its flags are
        // ORed in, returning before UpdateType.
        case TypeIdentity:
            m11 = o11;
            m21 = o21;
            m31 = o31;
            m41 = o41;
            m12 = o12;
            m22 = o22;
            m32 = o32;
            m42 = o42;
            m13 = o13;
            m23 = o23;
            m33 = o33;
            m43 = o43;
            matrixType |= otherType;
            return;
        // Each of other's first three columns is scaled by the matching diagonal entry of this
        // matrix.
        case TypeScale:
            v1 = m11;
            m11 = v1 * o11;
            m21 = v1 * o21;
            m31 = v1 * o31;
            m41 = v1 * o41;
            v1 = m22;
            m12 = v1 * o12;
            m22 = v1 * o22;
            m32 = v1 * o32;
            m42 = v1 * o42;
            v1 = m33;
            m13 = v1 * o13;
            m23 = v1 * o23;
            m33 = v1 * o33;
            m43 = v1 * o43;
            break;
        case TypeRotation:
            v2 = m21;
            v3 = m31;
            m11 = v2 * o12 + v3 * o13;
            m21 = v2 * o22 + v3 * o23;
            m31 = v2 * o32 + v3 * o33;
            m41 = v2 * o42 + v3 * o43;
            v1 = m12;
            v3 = m32;
            m12 = v1 * o11 + v3 * o13;
            m22 = v1 * o21 + v3 * o23;
            m32 = v1 * o31 + v3 * o33;
            m42 = v1 * o41 + v3 * o43;
            v1 = m13;
            v2 = m23;
            m13 = v1 * o11 + v2 * o12;
            m23 = v1 * o21 + v2 * o22;
            m33 = v1 * o31 + v2 * o32;
            m43 = v1 * o41 + v2 * o42;
            break;
        // This is the full 3x3 product: each column of this matrix is transformed by other's upper
        // rows.
        case TypeScale | TypeRotation:
            v1 = m11;
            v2 = m21;
            v3 = m31;
            m11 = v1 * o11 + v2 * o12 + v3 * o13;
            m21 = v1 * o21 + v2 * o22 + v3 * o23;
            m31 = v1 * o31 + v2 * o32 + v3 * o33;
            m41 = v1 * o41 + v2 * o42 + v3 * o43;
            v1 = m12;
            v2 = m22;
            v3 = m32;
            m12 = v1 * o11 + v2 * o12 + v3 * o13;
            m22 = v1 * o21 + v2 * o22 + v3 * o23;
            m32 = v1 * o31 + v2 * o32 + v3 * o33;
            m42 = v1 * o41 + v2 * o42 + v3 * o43;
            v1 = m13;
            v2 = m23;
            v3 = m33;
            m13 = v1 * o11 + v2 * o12 + v3 * o13;
            m23 = v1 * o21 + v2 * o22 + v3 * o23;
            m33 = v1 * o31 + v2 * o32 + v3 * o33;
            m43 = v1 * o41 + v2 * o42 + v3 * o43;
            break;
        }

        UpdateType();
    }

    public TransformMatrix2 Clone()
    {
        // The constructor recomputes the flags, then the initializer overwrites them with this
        // matrix's cached value, so the clone keeps flags even where they differ from what
        // UpdateType would derive.
        return new TransformMatrix2(m11, m21, m31, m41, m12, m22, m32, m42, m13, m23, m33, m43, m14, m24, m34, m44)
        {
            matrixType = matrixType
        };
    }

    private void UpdateType()
    {
        // Flags are rebuilt from scratch by comparing entries against exact identity values.
        matrixType = TypeIdentity;

        if (m14 != 0F || m24 != 0F || m34 != 0F)
        {
            matrixType |= TypeTranslation;
        }

        if (m41 != 0F || m42 != 0F || m43 != 0F)
        {
            matrixType |= TypePerspective;
        }

        if (m44 != 1F)
        {
            matrixType |= TypeProjection;
        }

        // Any off-diagonal entry in the upper 3x3 sets rotation, plus scale if any diagonal entry
        // is nonzero. A turn with m11 = m22 = 0 but m33 = 1 therefore gets both bits. Scale alone
        // is set only when all off-diagonals are zero and some diagonal entry is not one.
        if (m12 != 0F || m13 != 0F || m21 != 0F || m23 != 0F || m31 != 0F || m32 != 0F)
        {
            if (m11 != 0F || m22 != 0F || m33 != 0F)
            {
                matrixType |= TypeScale | TypeRotation;
            }
            else
            {
                matrixType |= TypeRotation;
            }
        }
        else if (m11 != 1F || m22 != 1F || m33 != 1F)
        {
            matrixType |= TypeScale;
        }
    }

    /// <summary>
    /// Returns to the identity built by the parameterless constructor and clears all flags.
    /// </summary>
    public void Reset()
    {
        m11 = m22 = m33 = m44 = 1;
        m12 = m13 = m14 = m21 = m23 = m24 = m31 = m32 = m34 = m41 = m42 = m43 = 0;
        matrixType = 0;
    }
}
