/// <summary>
/// Describes a 2D matrix with four linear elements and X and Y offsets, which Elements also returns
/// as one array. It can be cloned, reset, translated and combined with other matrices, and it maps
/// coordinates through out parameters.
/// </summary>
internal interface IMatrixTransform : IVisualBase
{
	[System.Runtime.CompilerServices.SpecialName]
	float Element11();

	[System.Runtime.CompilerServices.SpecialName]
	float Element12();

	[System.Runtime.CompilerServices.SpecialName]
	float Element21();

	[System.Runtime.CompilerServices.SpecialName]
	float Element22();

	[System.Runtime.CompilerServices.SpecialName]
	float OffsetX();

	[System.Runtime.CompilerServices.SpecialName]
	float OffsetY();

	[System.Runtime.CompilerServices.SpecialName]
	float[] Elements();

	IMatrixTransform Clone();

	void Reset();

	/// <summary>
	/// MatrixOrder from System.Drawing sets whether the other matrix is prepended or appended to
	/// this one.
	/// </summary>
	void Transform(IMatrixTransform matrix, System.Drawing.Drawing2D.MatrixOrder order);

	void Translate(float offsetX, float offsetY);

	void Apply(IMatrixTransform matrix);

	void Transform(float x, float y, out float resultX, out float resultY);

	void TransformVector(float x, float y, out float resultX, out float resultY);

	void Apply(float x, float y, out float resultX, out float resultY);
}
