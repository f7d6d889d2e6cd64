using System;
using System.Drawing.Drawing2D;

/// <summary>
/// Defines a affine transform matrix.
/// </summary>
internal class AffineTransform : AffineMatrix2, IDisposable
{
    private TransformMatrix m_matrix;

    /// <summary>
    /// Initializes a new instance of the <see cref="AffineTransform"/> class.
    /// </summary>
    public AffineTransform()
    {
        m_matrix = new TransformMatrix();
    }

    private AffineTransform(TransformMatrix matrix)
    {
        m_matrix = matrix;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AffineTransform"/> class.
    /// </summary>
    /// <param name="m0">The m0.</param>
    /// <param name="m1">The m1.</param>
    /// <param name="m2">The m2.</param>
    /// <param name="m3">The m3.</param>
    /// <param name="m4">The m4.</param>
    /// <param name="m5">The m5.</param>
    public AffineTransform(float m0, float m1, float m2, float m3, float m4, float m5)
    {
        m_matrix = new TransformMatrix(m0, m1, m2, m3, m4, m5);
    }

    /// <summary>
    /// Gets or sets the underlying transform matrix.
    /// </summary>
    public object Data
    {
        get { return m_matrix; }
        set { m_matrix = (TransformMatrix)value; }
    }

    /// <summary>
    /// Gets the horizontal scaling.
    /// </summary>
    public float M11()
    {
        return m_matrix.M11();
    }

    /// <summary>
    /// Gets the vertical shearing.
    /// </summary>
    public float M12()
    {
        return m_matrix.M12();
    }

    /// <summary>
    /// Gets the horizontal shearing.
    /// </summary>
    public float M21()
    {
        return m_matrix.M21();
    }

    /// <summary>
    /// Gets the vertical scaling.
    /// </summary>
    public float M22()
    {
        return m_matrix.M22();
    }

    /// <summary>
    /// Gets the horizontal position (translation).
    /// </summary>
    public float OffsetX()
    {
        return m_matrix.OffsetX();
    }

    /// <summary>
    /// Gets the vertical position (translation).
    /// </summary>
    public float OffsetY()
    {
        return m_matrix.OffsetY();
    }

    /// <summary>
    /// Gets the elements in an array of floats.
    /// </summary>
    public float[] ToArray()
    {
        return new float[] { M11(), M12(), M21(), M22(), OffsetX(), OffsetY() };
    }

    /// <summary>
    /// Returns a clone of this object.
    /// </summary>
    public AffineMatrix2 Clone()
    {
        AffineTransform result = new AffineTransform();
        result.Multiply(this);
        return result;
    }

    /// <summary>
    /// Creates an identity matrix.
    /// </summary>
    public void Reset()
    {
        m_matrix.Reset();
    }

    /// <summary>
    /// Multiplies the current transformation matrix by the specified transformation matrix.
    /// </summary>
    /// <param name="matrix">Matrix.</param>
    public void Multiply(AffineMatrix2 matrix)
    {
        m_matrix.Multiply((TransformMatrix)matrix.Data);
    }

    /// <summary>
    ///  Concatenates the specified affine transformation with this transformation.
    /// </summary>
    /// <param name="matrix">Matrix.</param>
    void AffineMatrix2.Concatenate(AffineMatrix2 matrix)
    {
        this.Multiply(matrix);
    }

    /// <summary>
    /// Multiplies the current transformation matrix by the specified one in the specified order.
    /// </summary>
    /// <param name="matrix">The transform matrix.</param>
    /// <param name="order">The MatrixOrder.</param>
    public void Multiply(AffineMatrix2 matrix, MatrixOrder order)
    {
        m_matrix.Multiply((TransformMatrix)matrix.Data, order);
    }

    /// <summary>
    ///  Applies the translation.
    /// </summary>
    /// <param name="offsetX">The X offset.</param>
    /// <param name="offsetY">The Y offset.</param>
    public void Translate(float offsetX, float offsetY)
    {
        m_matrix.Translate(offsetX, offsetY);
    }

    /// <summary>
    /// Copies the elements of the specified object into this object.
    /// </summary>
    /// <param name="matrix">The matrix.</param>
    public void CopyFrom(AffineMatrix2 matrix)
    {
        this.SetElements(matrix.M11(), matrix.M12(), matrix.M21(), matrix.M22(), matrix.OffsetX(), matrix.OffsetY());
    }

    /// <summary>
    /// Sets the elements of this object to the specified values.
    /// </summary>
    /// <param name="m1">The element (1st row, 1st coloumn).</param>
    /// <param name="m2">The element (2st row, 1st coloumn).</param>
    /// <param name="m3">The element (1st row, 2st coloumn).</param>
    /// <param name="m4">The element (2st row, 2st coloumn).</param>
    /// <param name="m5">The element (3st row, 1st coloumn).</param>
    /// <param name="m6">The element (3st row, 2st coloumn).</param>
    public void SetElements(float m1, float m2, float m3, float m4, float m5, float m6)
    {
        m_matrix = new TransformMatrix(m1, m2, m3, m4, m5, m6);
    }

    /// <summary>
    /// Applies the affine transformation without translation to a coordinate.
    /// </summary>
    /// <param name="inputX">The input coordinate X.</param>
    /// <param name="inputY">The input coordinate Y.</param>
    /// <param name="outputX">The forward application results X.</param>
    /// <param name="outputY">The forward application results Y.</param>
    void AffineMatrix2.TransformVector(float inputX, float inputY, out float outputX, out float outputY)
    {
        outputX = M11() * inputX + M21() * inputY;
        outputY = M12() * inputX + M22() * inputY;
    }

    /// <summary>
    /// Applies reverse of the affine transformation to a coordinate.
    /// </summary>
    /// <param name="inputX">The input coordinate X.</param>
    /// <param name="inputY">The input coordinate Y.</param>
    /// <param name="outputX">The inverse application results X.</param>
    /// <param name="outputY">The inverse application results Y.</param>
    public void InverseTransformPoint(float inputX, float inputY, out float outputX, out float outputY)
    {
        outputX = (M22() * inputX - M21() * inputY) / (M11() * M22() - M21() * M12());
        outputY = (M11() * inputY - M12() * inputX) / (M11() * M22() - M21() * M12());
    }

    /// <summary>
    /// Applies the affine transformation including translation to a coordinate.
    /// </summary>
    /// <param name="inputX">The input coordinate X.</param>
    /// <param name="inputY">The input coordinate Y.</param>
    /// <param name="outputX">The translation application results X.</param>
    /// <param name="outputY">The translation application results Y.</param>
    public void TransformPoint(float inputX, float inputY, out float outputX, out float outputY)
    {
        outputX = M11() * inputX + M21() * inputY + OffsetX();
        outputY = M12() * inputX + M22() * inputY + OffsetY();
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Gets the string representation.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[{0} {1} {2} {3} {4} {5}]", M11(), M12(), M21(), M22(), OffsetX(), OffsetY());
    }

    internal static TransformMatrix FromMatrix(Matrix matrix)
    {
        float[] elements = matrix.Elements;
        return new TransformMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }
}
