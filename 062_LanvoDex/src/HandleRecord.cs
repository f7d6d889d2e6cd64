/// <summary>
/// Pairs an int kind with a native-sized handle value.
/// </summary>
internal struct HandleRecord
{
	public int Kind;

	public nint Handle;
}
