/*
 * Wraps a System.Drawing Matrix holding a 2D affine transform and offers translate, scale, rotate,
 * skew and shear operations that change it in place. Skew turns angles in degrees into tangent
 * factors before multiplying. ToString writes the six matrix elements as space-separated numbers.
 * Duplicate gives a copy with its own Matrix, so later changes to one copy do not affect the
 * other.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;


internal class Transform2 : ICloneable, IDisposable
{
	/// <summary>
	/// This is the degrees-to-radians factor (pi / 180), and the next constant is its inverse.
	/// </summary>
	private const double pi = 0.017453292519943295;

	private const double pio= 57.29577951308232;

	private Matrix matrix;

	public float OffsetX
	{
		get
		{
			return this.matrix.OffsetX;
		}
	}

	public float OffsetY
	{
		get
		{
			return this.matrix.OffsetY;
		}
	}

	protected internal Matrix Matrix
	{
		get
		{
			return this.matrix;
		}
		set
		{
			if (this.matrix != value)
			{
				this.matrix = value;
			}
		}
	}

	public Transform2()
	{
		this.matrix = new Matrix();
	}

	public void Translate(SizeF offset)
	{
		this.Translate(offset.Width, offset.Height);
	}

	public void Translate(float offsetX, float offsetY)
	{
		this.matrix.Translate(offsetX, offsetY);
	}

	public void Scale(SizeF scale)
	{
		this.Scale(scale.Width, scale.Height);
	}

	public void Scale(float scaleX, float scaleY)
	{
		this.matrix.Scale(scaleX, scaleY);
	}

	public void Rotate(float angle)
	{
		this.matrix.Rotate(angle);
	}

	public void Skew(SizeF angles)
	{
		this.Skew(angles.Width, angles.Height);
	}

	public void Skew(float angleX, float angleY)
	{
		float num = (float)Math.Tan(Transform2.ToRadians(angleX));
		float num2 = (float)Math.Tan(Transform2.ToRadians(angleY));
		// Example: an angleX of 45 and an angleY of 0 give the matrix (1, 1, 0, 1, 0, 0), which
		// Multiply prepends by default.
		Matrix matrix = new Matrix(1f, num, num2, 1f, 0f, 0f);
		this.matrix.Multiply(matrix);
	}

	public void Shear(float shearX, float shearY)
	{
		this.matrix.Shear(shearX, shearY);
	}

	public void RotateAt(float angle, PointF point)
	{
		this.matrix.RotateAt(angle, point);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Every element, including the last, is followed by this space.
		char value = ' ';
		int num = 0;
		int num2 = this.matrix.Elements.Length;
		while (num < num2)
		{
			stringBuilder.Append(PdfNumber.FormatFloat(this.matrix.Elements[num]));
			stringBuilder.Append(value);
			num++;
		}
		return stringBuilder.ToString();
	}

	protected internal void Multiply(Transform2 transform)
	{
		this.matrix.Multiply(transform.Matrix);
	}

	public static double ToRadians(float degrees)
	{
		return 0.017453292519943295 * (double)degrees;
	}

	public static double ToDegrees(float radians)
	{
		return 57.29577951308232 * (double)radians;
	}

	internal Transform2 Duplicate()
	{
		Transform2 result = this.MemberwiseClone() as Transform2;
		result.matrix = this.matrix.Clone();
		return result;
	}

	object ICloneable.Clone()
	{
		return this.Duplicate();
	}

	public void Dispose()
	{
		// Clears the reference, so the Offset properties and the other matrix operations fail
		// after this call.
		this.matrix = null;
	}
}
