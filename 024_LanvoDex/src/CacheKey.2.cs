/// <summary>
/// Holds a 2D affine transform as six doubles in the order M11, M12, M21, M22, OffsetX, OffsetY,
/// mapping a point as x' = M11·x + M21·y + OffsetX and y' = M12·x + M22·y + OffsetY. The
/// parameterless constructor builds the identity. The array constructor demands exactly six values
/// and keeps the caller's array itself, so writes through either side are seen by both. The inverse
/// methods divide by the determinant M11·M22 − M21·M12, so a zero determinant yields infinite or
/// NaN results, and the vector variants ignore the offsets. ToArray and Clone copy the array
/// instead of sharing it.
/// </summary>
internal class CacheKey : System.ICloneable
{
    private double[] elements;

    public double M11
    {
        get
        {
            return this.elements[0];
        }
        set
        {
            this.elements[0] = value;
        }
    }

    public double M12
    {
        get
        {
            return this.elements[1];
        }
        set
        {
            this.elements[1] = value;
        }
    }

    public double M21
    {
        get
        {
            return this.elements[2];
        }
        set
        {
            this.elements[2] = value;
        }
    }

    public double M22
    {
        get
        {
            return this.elements[3];
        }
        set
        {
            this.elements[3] = value;
        }
    }

    public double OffsetX
    {
        get
        {
            return this.elements[4];
        }
        set
        {
            this.elements[4] = value;
        }
    }

    public double OffsetY
    {
        get
        {
            return this.elements[5];
        }
        set
        {
            this.elements[5] = value;
        }
    }

    public CacheKey()
    {
        this.elements = new double[]
        {
            1.0,
            0.0,
            0.0,
            1.0,
            0.0,
            0.0
        };
    }

    public CacheKey(double[] values)
    {
        if (values.Length != 6)
        {
            throw new System.ArgumentException();
        }
        this.elements = values;
    }

    public void TransformPoint(double x, double y, out double resultX, out double resultY)
    {
        resultX = this.M11 * x + this.M21 * y + this.OffsetX;
        resultY = this.M12 * x + this.M22 * y + this.OffsetY;
    }

    public void InverseTransformPoint(double x, double y, out double resultX, out double resultY)
    {
        // Solves the forward equations by Cramer's rule after taking out the offset: for the
        // identity with offset (3, 4), (5, 5) maps back to (2, 1).
        resultX = (this.M22 * x - this.M21 * y - this.M22 * this.OffsetX + this.M21 * this.OffsetY) / (this.M11 * this.M22 - this.M21 * this.M12);
        resultY = (this.M11 * y - this.M12 * x - this.M11 * this.OffsetY + this.M12 * this.OffsetX) / (this.M11 * this.M22 - this.M21 * this.M12);
    }

    public void InverseTransformVector(double x, double y, out double resultX, out double resultY)
    {
        resultX = (this.M22 * x - this.M21 * y) / (this.M11 * this.M22 - this.M21 * this.M12);
        resultY = (this.M11 * y - this.M12 * x) / (this.M11 * this.M22 - this.M21 * this.M12);
    }

    public void TransformVector(double x, double y, out double resultX, out double resultY)
    {
        resultX = this.M11 * x + this.M21 * y;
        resultY = this.M12 * x + this.M22 * y;
    }

    /// <summary>
    /// Composes so that this transform applies first and other second: translating by (1, 0) and
    /// then scaling by 2 gives OffsetX = 1·2 + 0 + 0 = 2, so (0, 0) lands at (2, 0).
    /// </summary>
    public CacheKey Multiply(CacheKey other)
    {
        return new CacheKey
        {
            M11 = this.M11 * other.M11 + this.M12 * other.M21,
            M12 = this.M11 * other.M12 + this.M12 * other.M22,
            M21 = this.M21 * other.M11 + this.M22 * other.M21,
            M22 = this.M21 * other.M12 + this.M22 * other.M22,
            OffsetX = this.OffsetX * other.M11 + this.OffsetY * other.M21 + other.OffsetX,
            OffsetY = this.OffsetX * other.M12 + this.OffsetY * other.M22 + other.OffsetY
        };
    }

    public double[] ToArray()
    {
        return this.elements.Clone() as double[];
    }

    /// <summary>
    /// Read-only access by position 0 to 5, in the same order as the properties; any other index
    /// throws IndexOutOfRangeException.
    /// </summary>
    public double this[int index]
    {
        get
        {
            return this.elements[index];
        }
    }

    object System.ICloneable.Clone()
    {
        return new CacheKey((double[])this.elements.Clone());
    }
}
