// Written from its caller (RtfCompression.ComputeHash: Hasher.rph(uint.MaxValue, uint.MaxValue).rph(data)):
// a CRC-32 (ByteUtil's reflected 0xEDB88320 table) set up with its starting register value and the
// value the result is XORed with; (0xFFFFFFFF, 0xFFFFFFFF) gives the common CRC-32.
internal sealed class Hasher
{
    private readonly uint initial;
    private readonly uint finalXor;

    private Hasher(uint initial, uint finalXor)
    {
        this.initial = initial;
        this.finalXor = finalXor;
    }

    internal static Hasher rph(uint initial, uint finalXor)
    {
        return new Hasher(initial, finalXor);
    }

    internal uint rph(byte[] data)
    {
        return ByteUtil.UpdateCrc(initial, data) ^ finalXor;
    }
}
