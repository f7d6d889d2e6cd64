/*
 * Two-dimensional affine matrix with four linear elements and two offsets, supporting clone,
 * invert, multiply, translate, copy and point transformation.
 */
using System.Runtime.CompilerServices;

internal interface IMatrix2D : ITransformBase
{
	[SpecialName]
	float M11();

	[SpecialName]
	float M12();

	[SpecialName]
	float M21();

	[SpecialName]
	float M22();

	[SpecialName]
	float OffsetX();

	[SpecialName]
	float OffsetY();

	/// <summary>
	/// Elements returns the matrix values as an array, set in the order m11, m12, m21, m22, dx, dy.
	/// </summary>
	[SpecialName]
	float[] Elements();

	IMatrix2D Clone();

	void Invert();

	void Multiply(IMatrix2D matrix);

	/// <summary>
	/// This overload uses the System.Drawing MatrixOrder to choose which side the other matrix is
	/// applied on.
	/// </summary>
	void Multiply(IMatrix2D matrix, System.Drawing.Drawing2D.MatrixOrder order);

	void Translate(float dx, float dy);

	void CopyFrom(IMatrix2D matrix);

	void SetElements(float m11, float m12, float m21, float m22, float dx, float dy);

	/// <summary>
	/// The transformed point is returned through the two out parameters, not by changing the
	/// inputs.
	/// </summary>
	void TransformPoint(float x, float y, out float resultX, out float resultY);
}
