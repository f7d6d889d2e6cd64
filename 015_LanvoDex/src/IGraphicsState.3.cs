/// <summary>
/// Affine transform state: six floats for scale, shear and offset along x and y, which Elements
/// also returns together as an array. It clones, inverts, prepends, multiplies by another state
/// with a System.Drawing MatrixOrder, translates, and copies from another state. TransformPoint
/// maps a point and returns the result through out parameters.
/// </summary>
internal interface IGraphicsState : IGraphicsBase
{
	[System.Runtime.CompilerServices.SpecialName]
	float ScaleX();

	[System.Runtime.CompilerServices.SpecialName]
	float ScaleY();

	[System.Runtime.CompilerServices.SpecialName]
	float ShearX();

	[System.Runtime.CompilerServices.SpecialName]
	float ShearY();

	[System.Runtime.CompilerServices.SpecialName]
	float OffsetX();

	[System.Runtime.CompilerServices.SpecialName]
	float OffsetY();

	[System.Runtime.CompilerServices.SpecialName]
	float[] Elements();

	IGraphicsState Clone();

	void Invert();

	void Prepend(IGraphicsState state);

	void Multiply(IGraphicsState state, System.Drawing.Drawing2D.MatrixOrder order);

	void Translate(float dx, float dy);

	void CopyFrom(IGraphicsState state);

	void TransformPoint(float x, float y, out float resultX, out float resultY);
}
