using System;

/// <summary>
/// Matrix helper class.
/// </summary>
internal class TransformMatrix2 : ICloneable
{
    /// <summary>
    /// The six matrix elements.
    /// </summary>
    private double[] _elements;

    #region Public properties
    /// <summary>
    /// Gets or sets the first element.
    /// </summary>
    public double A
    {
        get
        {
            return _elements[0];
        }

        set
        {
            _elements[0] = value;
        }
    }

    /// <summary>
    /// Gets or sets the second element.
    /// </summary>
    public double B
    {
        get
        {
            return _elements[1];
        }

        set
        {
            _elements[1] = value;
        }
    }

    /// <summary>
    /// Gets or sets the third element.
    /// </summary>
    public double C
    {
        get
        {
            return _elements[2];
        }

        set
        {
            _elements[2] = value;
        }
    }

    /// <summary>
    /// Gets or sets the fourth element.
    /// </summary>
    public double D
    {
        get
        {
            return _elements[3];
        }

        set
        {
            _elements[3] = value;
        }
    }

    /// <summary>
    /// Gets or sets the horizontal translation.
    /// </summary>
    public double E
    {
        get
        {
            return _elements[4];
        }

        set
        {
            _elements[4] = value;
        }
    }

    /// <summary>
    /// Gets or sets the vertical translation.
    /// </summary>
    public double F
    {
        get
        {
            return _elements[5];
        }

        set
        {
            _elements[5] = value;
        }
    }

    /// <summary>
    /// Gets the element at the specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns>System.Double.</returns>
    public double this[int index]
    {
        get { return _elements[index]; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new identity instance of the <see cref="TransformMatrix2"/> class.
    /// </summary>
    public TransformMatrix2()
    {
        _elements = new double[6];
        _elements[0] = 1;
        _elements[3] = 1;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TransformMatrix2"/> class.
    /// </summary>
    /// <param name="array">The array.</param>
    public TransformMatrix2(double[] array)
    {
        if (array.Length != 6)
        {
            throw new System.ArgumentException();
        }

        this._elements = array;
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Transforms the specified point.
    /// </summary>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    /// <param name="tx">The tx.</param>
    /// <param name="ty">The ty.</param>
    public void TransformPoint(double x, double y, out double tx, out double ty)
    {
        tx = A * x + C * y + E;
        ty = B * x + D * y + F;
    }

    /// <summary>
    /// Inversely transforms the specified point.
    /// </summary>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    /// <param name="tx">The tx.</param>
    /// <param name="ty">The ty.</param>
    public void InverseTransformPoint(double x, double y, out double tx, out double ty)
    {
        tx = (D * x - C * y + C * F) / (A * D - C * B);
        ty = (A * y - B * x + B * E) / (A * D - C * B);
    }

    /// <summary>
    /// Inversely transforms the specified point without translation.
    /// </summary>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    /// <param name="px">The px.</param>
    /// <param name="py">The py.</param>
    public void InverseTransformPointAffine(double x, double y, out double px, out double py)
    {
        px = (D * x - C * y) / (A * D - C * B);
        py = (A * y - B * x) / (A * D - C * B);
    }

    /// <summary>
    /// Transforms the specified vector.
    /// </summary>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    /// <param name="tx">The tx.</param>
    /// <param name="ty">The ty.</param>
    public void TransformVector(double x, double y, out double tx, out double ty)
    {
        tx = A * x + C * y;
        ty = B * x + D * y;
    }

    /// <summary>
    /// Multiplies this matrix by the specified matrix.
    /// </summary>
    /// <param name="matrix">The matrix.</param>
    /// <returns>The product.</returns>
    public TransformMatrix2 Multiply(TransformMatrix2 matrix)
    {
        TransformMatrix2 m = new TransformMatrix2();
        m.A = A * matrix.A + B * matrix.C;
        m.B = A * matrix.B + B * matrix.D;
        m.C = C * matrix.A + D * matrix.C;
        m.D = C * matrix.B + D * matrix.D;
        m.E = E * matrix.A + F * matrix.C + matrix.E;
        m.F = E * matrix.B + F * matrix.D + matrix.F;
        return m;
    }

    /// <summary>
    /// Returns a copy of the elements.
    /// </summary>
    /// <returns>System.Double.</returns>
    public double[] ToArray()
    {
        return (double[])_elements.Clone();
    }
    #endregion

    #region ICloneable Members

    object ICloneable.Clone()
    {
        return new TransformMatrix2((double[])_elements.Clone());
    }
    #endregion
}
