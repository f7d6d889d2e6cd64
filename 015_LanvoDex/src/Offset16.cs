/// <summary>
/// Pairs an unsigned 16-bit code with a signed 16-bit offset.
/// </summary>
internal struct Offset16
{
	public ushort Code;

	public short Offset;
}
