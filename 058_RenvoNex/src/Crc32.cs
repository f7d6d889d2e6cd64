/// <summary>
/// A CRC-32 run with a start value and a final exclusive-or (RtfCompression.ComputeChecksum: both ~0, the common CRC-32).
/// Declared in no copy (the twin RtfCompressionHelper calls it the same way); the register is ByteUtil's reflected
/// CRC-32 table (polynomial 0xEDB88320).
/// </summary>
internal sealed class Crc32
{
	private readonly uint start;
	private readonly uint finalXor;

	private Crc32(uint start, uint finalXor)
	{
		this.start = start;
		this.finalXor = finalXor;
	}

	internal static Crc32 Create(uint start, uint finalXor)
	{
		return new Crc32(start, finalXor);
	}

	internal uint Compute(byte[] data)
	{
		return ByteUtil.UpdateCrc(start, data) ^ finalXor;
	}
}
