/*
 * Wraps a GDI+ Matrix behind ITransformMatrix. Indexed getters read its six elements (m11, m12,
 * m21, m22, dx, dy), and multiply, translate and reset are forwarded to the native matrix.
 * SetElements and Assign replace the held Matrix with a new one, so an object returned earlier by
 * NativeMatrix stops tracking this wrapper.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class MatrixWrapper : ITransformMatrix, IDisposable
{
	private Matrix matrix;

	public MatrixWrapper()
	{
		matrix = new Matrix();
	}

	/// <summary>
	/// Keeps the given Matrix itself, so disposing this wrapper disposes that instance.
	/// </summary>
	internal MatrixWrapper(Matrix matrix)
	{
		this.matrix = matrix;
	}

	public MatrixWrapper(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		matrix = new Matrix(m11, m12, m21, m22, dx, dy);
	}

	public object NativeMatrix()
	{
		return matrix;
	}

	public void NativeMatrix(object value)
	{
		matrix = (Matrix)value;
	}

	/// <summary>
	/// Getters read Elements by index: Scale 0, ShearX 1, ShearY 2, TranslateX 3, TranslateY 4,
	/// Rotation 5. Assign and ToString depend on this order.
	/// </summary>
	public float Scale()
	{
		return matrix.Elements[0];
	}

	public void ScaleX(float value)
	{
		matrix.Elements[0] = value;
	}

	public float ShearX()
	{
		return matrix.Elements[1];
	}

	public void ShearY(float value)
	{
		matrix.Elements[1] = value;
	}

	public float ShearY()
	{
		return matrix.Elements[2];
	}

	public void ShearX(float value)
	{
		matrix.Elements[2] = value;
	}

	public float TranslateX()
	{
		return matrix.Elements[3];
	}

	public void ScaleY(float value)
	{
		matrix.Elements[3] = value;
	}

	public float TranslateY()
	{
		return matrix.Elements[4];
	}

	public void TranslateX(float value)
	{
		matrix.Elements[4] = value;
	}

	public float Rotation()
	{
		return matrix.Elements[5];
	}

	public void TranslateY(float value)
	{
		matrix.Elements[5] = value;
	}

	public float[] Elements()
	{
		return matrix.Elements;
	}

	public ITransformMatrix Inverse()
	{
		MatrixWrapper result = new MatrixWrapper();
		result.SetElements(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
		return result;
	}

	public void Reset()
	{
		matrix.Reset();
	}

	/// <summary>
	/// The cast makes a wrapper backed by any other type throw InvalidCastException; this overload
	/// uses the GDI+ default order, Prepend.
	/// </summary>
	public void Multiply(ITransformMatrix other)
	{
		matrix.Multiply((Matrix)other.NativeMatrix());
	}

	public void MultiplyWith(ITransformMatrix other, MatrixOrder order)
	{
		matrix.Multiply((Matrix)other.NativeMatrix(), order);
	}

	public void Translate(float offsetX, float offsetY)
	{
		matrix.Translate(offsetX, offsetY);
	}

	public void Assign(ITransformMatrix source)
	{
		SetElements(source.Scale(), source.ShearX(), source.ShearY(), source.TranslateX(), source.TranslateY(), source.Rotation());
	}

	public void SetElements(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		matrix = new Matrix(m11, m12, m21, m22, dx, dy);
	}

	/// <summary>
	/// Applies only the linear part and ignores dx and dy; with elements [2,0,0,3,10,20], (1,1)
	/// maps to (2,3).
	/// </summary>
	public void TransformPoint(float x, float y, out float resultX, out float resultY)
	{
		resultX = matrix.Elements[0] * x + matrix.Elements[2] * y;
		resultY = matrix.Elements[1] * x + matrix.Elements[3] * y;
	}

	/// <summary>
	/// Solves the linear part by its determinant m11*m22 - m21*m12; with m11 2, m22 4 and no shear,
	/// (6,8) maps to (3,2). A zero determinant yields infinity or NaN rather than an exception.
	/// </summary>
	public void InverseTransformPoint(float x, float y, out float resultX, out float resultY)
	{
		resultX = (TranslateX() * x - ShearY() * y) / (Scale() * TranslateX() - ShearY() * ShearX());
		resultY = (Scale() * y - ShearX() * x) / (Scale() * TranslateX() - ShearY() * ShearX());
	}

	/// <summary>
	/// Adds the dx and dy offsets, so the example above gives (12,23).
	/// </summary>
	public void TransformPoint2(float x, float y, out float resultX, out float resultY)
	{
		resultX = matrix.Elements[0] * x + matrix.Elements[2] * y + matrix.Elements[4];
		resultY = matrix.Elements[1] * x + matrix.Elements[3] * y + matrix.Elements[5];
	}

	public void Dispose()
	{
		if (matrix != null)
		{
			matrix.Dispose();
		}
	}

	public override string ToString()
	{
		return string.Format(PdfNamedAction.b("\0\0\0\0\0", 5), Scale(), ShearX(), ShearY(), TranslateX(), TranslateY(), Rotation());
	}
}
