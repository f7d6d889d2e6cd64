/// <summary>
/// Applies a TransformMatrix to the implementing object.
/// </summary>
internal interface IVisitable
{
	void Transform(TransformMatrix matrix);
}
