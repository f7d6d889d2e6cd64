/// <summary>
/// Plain record of an int kind, a native-sized handle, an int count and two more native-sized
/// pointer fields.
/// </summary>
internal struct ContextRecord
{
	public int Kind;

	public nint Handle;

	public int Count;

	public nint Data;

	public nint Extra;
}
