/*
 * Supplies a shear matrix built from two stored factors that can be changed at any time.
 */
using System.Drawing.Drawing2D;

internal class ShearTransform : TransformBase
{
	/// <summary>
	/// A single factor shears both axes equally.
	/// </summary>
	public ShearTransform(float A_0) : this(A_0, A_0)
	{
	}

	public ShearTransform(float shearX, float shearY)
	{
		this.shearX = shearX;
		this.shearY = shearY;
	}

	internal override Matrix __n4fc82b26aecb47d2868c4efb
	{
		get
		{
			// A new matrix is built on every read, so it reflects the current factors.
			Matrix matrix = new Matrix();
			matrix.Shear(this.ShearX, this.ShearY);
			return matrix;
		}
	}

	public float ShearX
	{
		get
		{
			return this.shearX;
		}
		set
		{
			this.shearX = value;
		}
	}

	public float ShearY
	{
		get
		{
			return this.shearY;
		}
		set
		{
			this.shearY = value;
		}
	}

	private float shearX;

	private float shearY;
}
