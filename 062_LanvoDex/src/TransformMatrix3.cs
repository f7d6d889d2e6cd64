/*
 * Wraps a GDI+ Matrix behind the AffineMatrix2 interface and exposes its six elements in the order
 * m11, m12, m21, m22, dx, dy. The single-element setters rewrite the wrapped matrix in place,
 * while SetElements, Assign and Clone work through new Matrix instances. Point and vector mapping
 * is worked out by hand from the elements. Dispose releases the wrapped Matrix, which Native() and
 * Data also hand out.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

class TransformMatrix3 : AffineMatrix2, IDisposable
{
	private Matrix _matrix;
	public TransformMatrix3()
	{
		_matrix = new Matrix();
	}

	/// <summary>
	/// Keeps the caller's Matrix itself, so changes through either reference show in both, and
	/// Dispose here releases it.
	/// </summary>
	internal TransformMatrix3(Matrix matrix)
	{
		_matrix = matrix;
	}
	public TransformMatrix3(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		_matrix = new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy);
	}

	[System.Runtime.CompilerServices.SpecialName] public object Native()
	{
		return _matrix;
	}

	object AffineMatrix2.Data
	{
		get { return Native(); }
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Native(object value)
	{
		_matrix = (Matrix)value;
	}

	private void SetElement(int index, float value)
	{
		// Elements returns a fresh array, so editing it alone changes nothing. The edited copy is
		// written back by resetting to identity and multiplying, which keeps the same Matrix
		// object. For example, setting index 0 to 2 on identity yields 2,0,0,1,0,0.
		float[] elements = _matrix.Elements;
		elements[index] = value;
		using (Matrix updated = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]))
		{
			_matrix.Reset();
			_matrix.Multiply(updated);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float M11()
	{
		return _matrix.Elements[0];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void M11(float value)
	{
		SetElement(0, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float M12()
	{
		return _matrix.Elements[1];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void M12(float value)
	{
		SetElement(1, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float M21()
	{
		return _matrix.Elements[2];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void M21(float value)
	{
		SetElement(2, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float M22()
	{
		return _matrix.Elements[3];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void M22(float value)
	{
		SetElement(3, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float OffsetX()
	{
		return _matrix.Elements[4];
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void OffsetX(float value)
	{
		SetElement(4, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float OffsetY()
	{
		return _matrix.Elements[5];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void OffsetY(float value)
	{
		SetElement(5, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float[] ToArray()
	{
		// The returned array is a copy, so writing to it leaves the matrix unchanged.
		return _matrix.Elements;
	}

	#region AffineMatrix2 Members

	public AffineMatrix2 Clone()
	{
		TransformMatrix3 mat = new TransformMatrix3();
		mat.SetElements(_matrix.Elements[0], _matrix.Elements[1], _matrix.Elements[2], _matrix.Elements[3],
		  _matrix.Elements[4], _matrix.Elements[5]
		  );
		return mat;
	}

	public void Reset()
	{
		_matrix.Reset();
	}

	public void Multiply(AffineMatrix2 other)
	{
		// The cast throws when other is not backed by a GDI+ Matrix, and without an order GDI+
		// prepends.
		_matrix.Multiply((Matrix)other.Data);
	}

	void AffineMatrix2.Concatenate(AffineMatrix2 other)
	{
		this.Multiply(other);
	}

	public void Multiply(AffineMatrix2 other, MatrixOrder order)
	{
		_matrix.Multiply((Matrix)other.Data, order);
	}

	public void Translate(float offsetX, float offsetY)
	{
		_matrix.Translate(offsetX, offsetY);
	}

	public void Assign(AffineMatrix2 other)
	{
		SetElements(other.M11(), other.M12(), other.M21(), other.M22(), other.OffsetX(), other.OffsetY());
	}

	void AffineMatrix2.CopyFrom(AffineMatrix2 other)
	{
		this.Assign(other);
	}

	public void SetElements(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		// Replaces the wrapped instance instead of editing it, so an object taken earlier from
		// Native() no longer follows this wrapper.
		_matrix = new Matrix(m11, m12, m21, m22, dx, dy);
	}

	void AffineMatrix2.TransformVector(float x, float y, out float resultX, out float resultY)
	{
		// The translation elements 4 and 5 are left out, so only the linear part acts on the
		// vector.
		resultX = _matrix.Elements[0] * x + _matrix.Elements[2] * y;
		resultY = _matrix.Elements[1] * x + _matrix.Elements[3] * y;
	}

	/// <summary>
	/// Maps a point back through the inverse of the matrix, without translation.
	/// </summary>
	public void InverseTransformPoint(float x, float y, out float resultX, out float resultY)
	{
		// Divides by the determinant m11*m22 - m21*m12. For the matrix 2,0,0,2, the point (4,6)
		// maps to (2,3). A zero determinant gives infinite or NaN results.
		resultX = (M22() * x - M21() * y) / (M11() * M22() - M21() * M12());
		resultY = (M11() * y - M12() * x) / (M11() * M22() - M21() * M12());
	}

	/// <summary>
	/// Transforms a point by the matrix, including translation.
	/// </summary>
	public void TransformPoint(float x, float y, out float resultX, out float resultY)
	{
		// For the matrix 1,0,0,1,5,7, the point (1,2) maps to (6,9).
		resultX = _matrix.Elements[0] * x + _matrix.Elements[2] * y + _matrix.Elements[4];
		resultY = _matrix.Elements[1] * x + _matrix.Elements[3] * y + _matrix.Elements[5];
	}

	#endregion

	#region IDisposable Members

	public void Dispose()
	{
		if (_matrix != null)
		{
			_matrix.Dispose();
		}
	}

	#endregion

	public override string ToString()
	{
		return string.Format(PdfNamedAction.DecryptString("", 18),
			M11(), M12(), M21(), M22(), OffsetX(), OffsetY());
	}

}
