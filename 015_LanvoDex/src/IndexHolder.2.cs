/// <summary>
/// Wraps a single integer index in a value type.
/// </summary>
internal struct IndexHolder
{
	public int Index;
}
