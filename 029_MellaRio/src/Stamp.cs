/// <summary>
/// Pairs an unsigned 32-bit timestamp with an unsigned 16-bit sequence number.
/// </summary>
internal struct Stamp
{
	internal uint Timestamp;

	internal ushort Sequence;
}
