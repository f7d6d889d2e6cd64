/// <summary>
/// Pairs a uint tag with a NativeValue payload and an int length.
/// </summary>
internal struct TaggedValue
{
	public uint Tag;

	public NativeValue Payload;

	public int Length;
}
