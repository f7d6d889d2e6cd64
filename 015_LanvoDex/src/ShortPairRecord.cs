/// <summary>
/// Holds two signed 16-bit values plus flags, written big-endian with Flags first.
/// </summary>
internal class ShortPairRecord
{
	public short X;

	public short Y;

	public ushort Flags;

	public void WriteTo(BigEndianWriter2 writer)
	{
		writer.WriteBigEndianUInt16(Flags);
		writer.WriteBigEndianInt16(X);
		writer.WriteBigEndianInt16(Y);
	}
}
