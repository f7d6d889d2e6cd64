/// <summary>
/// Packs a signed 16-bit delta, an unsigned 16-bit code and a byte kind.
/// </summary>
internal struct TripleRecord
{
	public short Delta;

	public ushort Code;

	public byte Kind;
}
