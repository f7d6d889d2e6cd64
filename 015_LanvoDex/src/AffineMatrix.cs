/*
 * Holds a 2D affine transform as six doubles ordered M11, M12, M21, M22, M31, M32, mapping a point
 * by x = M11·X + M21·Y + M31 and y = M12·X + M22·Y + M32. TransformPoint and InverseTransformPoint
 * use only the linear part. Both inverse methods divide by M11·M22 − M21·M12, so a zero
 * determinant gives infinity or NaN rather than an exception.
 */
using System;

internal class AffineMatrix : ICloneable
{
	private double[] elements;

	public double M11
	{
		get
		{
            return elements[0];
		}
		set { elements[0] = value; }
	}

	public double M12
	{
		get { return this.elements[1]; }
		set { elements[1] = value; }
	}

	public double M21
	{
		get { return elements[2]; }
		set { elements[2] = value; }
	}

	public double M22
	{
		get { return this.elements[3]; }
		set { this.elements[3] = value; }
	}

	public double M31
	{
		get { return elements[4]; }
		set { elements[4] = value; }
	}

	public double M32
	{
		get
		{
			return elements[5];
		}
		set { elements[5] = value; }
	}

	public AffineMatrix()
	{
        this.elements = new double[6] { 1.0, 0.0, 0.0, 
                                        1.0, 0.0, 0.0 };
	}

    /// <summary>
    /// Stores the caller's array itself, not a copy, so later writes to that array change this
    /// matrix.
    /// </summary>
    public AffineMatrix(double[] matrix)
    {
        if (matrix.Length != 6)
            throw new ArgumentException();
	    this.elements = matrix;
    }

    public void Transform(double X, double Y, out double x, out double y)
    {
        x = this.M11 * X + this.M21 * Y + this.M31;
        y = this.M12 * X + this.M22 * Y + this.M32;
    }

    public void InverseTransform(double x, double y, out double X, out double Y)
    {
        X = (this.M22 * x - this.M21 * y + this.M21 * this.M32) / (this.M11 * this.M22 - this.M21 * this.M12);
        Y = (this.M11 * y - this.M12 * x + this.M12 * this.M31) / (this.M11 * this.M22 - this.M21 * this.M12);
    }

    public void InverseTransformPoint(double x, double y, out double X, out double Y)
    {
        X = (this.M22 * x - this.M21 * y) / (this.M11 * this.M22 - this.M21 * this.M12);
        Y = (this.M11 * y - this.M12 * x) / (this.M11 * this.M22 - this.M21 * this.M12);
    }

    public void TransformPoint(double X, double Y, out double x, out double y)
    {
        x = this.M11 * X + this.M21 * Y;
        y = this.M12 * X + this.M22 * Y;
    }

    /// <summary>
    /// The result applies this matrix first and then mat. Example: this translates by M31 = 5 and
    /// mat scales by M11 = M22 = 2, so the result has M11 = 2 and M31 = 10, and it maps (1, 0) to
    /// (12, 0).
    /// </summary>
    public AffineMatrix Multiply(AffineMatrix mat)
    {
        AffineMatrix matrix = new AffineMatrix();
        matrix.M11 = this.M11 * mat.M11 + this.M12 * mat.M21;
        matrix.M12 = this.M11 * mat.M12 + this.M12 * mat.M22;
        matrix.M21 = this.M21 * mat.M11 + this.M22 * mat.M21;
        matrix.M22 = this.M21 * mat.M12 + this.M22 * mat.M22;
        matrix.M31 = this.M31 * mat.M11 + this.M32 * mat.M21 + mat.M31;
        matrix.M32 = this.M31 * mat.M12 + this.M32 * mat.M22 + mat.M32;
        return matrix;
    }

    public double[] ToArray()
    {
        return (double[])this.elements.Clone();
    }

    public double this[int index]
    {
        get
        {
            // Reads by position in the M11…M32 order; an index outside 0 to 5 throws
            // IndexOutOfRangeException.
            return this.elements[index];
        }
    }

    object ICloneable.Clone()
    {
        return new AffineMatrix((double[])this.elements.Clone());
    }
}
