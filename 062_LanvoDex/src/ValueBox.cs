/// <summary>
/// Struct holding a single TransformMatrix4 value.
/// </summary>
internal struct ValueBox
{
	public TransformMatrix4 Value;
}
