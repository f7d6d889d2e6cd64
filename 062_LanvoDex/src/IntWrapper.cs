/// <summary>
/// Struct holding a single int Value.
/// </summary>
internal struct IntWrapper
{
	public int Value;
}
