/// <summary>
/// Wraps a uint array, so copies of the struct share the same array.
/// </summary>
internal struct ValueBuffer
{
	public uint[] Data;
}
