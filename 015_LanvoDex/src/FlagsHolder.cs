/// <summary>
/// Wraps a single uint value; like any struct, it is copied by value.
/// </summary>
internal struct FlagsHolder
{
	public uint Value;
}
