/// <summary>
/// Pairs an int kind with a native-sized handle.
/// </summary>
internal struct TypedHandle
{
	public int Kind;

	public nint Handle;
}
