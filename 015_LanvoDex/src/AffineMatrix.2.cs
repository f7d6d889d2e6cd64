/*
 * Holds a two-dimensional affine transform as six doubles and applies it to points and vectors,
 * inverts it and composes it. Points map as x' = M11·x + M21·y + OffsetX and y' = M12·x + M22·y +
 * OffsetY, and the vector methods drop the offsets. The inverse methods solve those same equations
 * directly by Cramer's rule instead of building an inverse matrix.
 */
using System;
[System.Reflection.DefaultMember("Item")]
internal class AffineMatrix : ICloneable
{
	/// <summary>
	/// The order is M11, M12, M21, M22, OffsetX, OffsetY. GetItem indexes in that order, and the
	/// default constructor fills it with the identity.
	/// </summary>
	private double[] elements;
	[System.Runtime.CompilerServices.SpecialName]
	public double GetM11()
	{
		return elements[0];
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetM11(double value)
	{
		elements[0] = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetM12()
	{
		return elements[1];
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetM12(double value)
	{
		elements[1] = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetM21()
	{
		return elements[2];
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetM21(double value)
	{
		elements[2] = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetM22()
	{
		return elements[3];
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetM22(double value)
	{
		elements[3] = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetOffsetX()
	{
		return elements[4];
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffsetX(double value)
	{
		elements[4] = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetOffsetY()
	{
		return elements[5];
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffsetY(double value)
	{
		elements[5] = value;
	}
	public AffineMatrix()
	{
		elements = new double[6] { 1.0, 0.0, 0.0, 1.0, 0.0, 0.0 };
	}
	/// <summary>
	/// Keeps the given array itself, so later writes to it by the caller change this matrix. A null
	/// array throws on the Length check.
	/// </summary>
	public AffineMatrix(double[] values)
	{
		if (values.Length != 6)
		{
			throw new ArgumentException();
		}
		elements = values;
	}
	public void Transform(double x, double y, out double resultX, out double resultY)
	{
		resultX = GetM11() * x + GetM21() * y + GetOffsetX();
		resultY = GetM12() * x + GetM22() * y + GetOffsetY();
	}
	public void InverseTransform(double x, double y, out double resultX, out double resultY)
	{
		// Divides by the determinant M11·M22 − M21·M12. When it is zero, the double division gives
		// infinity or NaN rather than an exception. Example: M11 = M22 = 2 and OffsetX = 10 give
		// determinant 4, and (14, 6) maps back to ((28 − 20) / 4, 12 / 4) = (2, 3).
		resultX = (GetM22() * x - GetM21() * y + GetM21() * GetOffsetY() - GetM22() * GetOffsetX()) / (GetM11() * GetM22() - GetM21() * GetM12());
		resultY = (GetM11() * y - GetM12() * x + GetM12() * GetOffsetX() - GetM11() * GetOffsetY()) / (GetM11() * GetM22() - GetM21() * GetM12());
	}
	public void InverseTransformVector(double x, double y, out double resultX, out double resultY)
	{
		resultX = (GetM22() * x - GetM21() * y) / (GetM11() * GetM22() - GetM21() * GetM12());
		resultY = (GetM11() * y - GetM12() * x) / (GetM11() * GetM22() - GetM21() * GetM12());
	}
	public void TransformVector(double x, double y, out double resultX, out double resultY)
	{
		resultX = GetM11() * x + GetM21() * y;
		resultY = GetM12() * x + GetM22() * y;
	}
	/// <summary>
	/// The result applies this matrix first and other second. Its offset is this matrix's offset
	/// pushed through other's linear part, plus other's offset.
	/// </summary>
	public AffineMatrix Multiply(AffineMatrix other)
	{
		AffineMatrix obj = new AffineMatrix();
		obj.SetM11(GetM11() * other.GetM11() + GetM12() * other.GetM21());
		obj.SetM12(GetM11() * other.GetM12() + GetM12() * other.GetM22());
		obj.SetM21(GetM21() * other.GetM11() + GetM22() * other.GetM21());
		obj.SetM22(GetM21() * other.GetM12() + GetM22() * other.GetM22());
		obj.SetOffsetX(GetOffsetX() * other.GetM11() + GetOffsetY() * other.GetM21() + other.GetOffsetX());
		obj.SetOffsetY(GetOffsetX() * other.GetM12() + GetOffsetY() * other.GetM22() + other.GetOffsetY());
		return obj;
	}
	public double[] ToArray()
	{
		return (double[])elements.Clone();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double GetItem(int index)
	{
		return elements[index];
	}
	object ICloneable.Clone()
	{
		// Copies the array, so the clone and this matrix never share storage.
		return new AffineMatrix((double[])elements.Clone());
	}
}
