/// <summary>
/// Holds two integers and writes them to a BitWriter as a fixed six-bit marker, a five-bit width,
/// then both values at that shared width.
/// </summary>
internal class PackedPair {
    public int FirstValue;
    public int SecondValue;

    public PackedPair() {
        FirstValue = 0;
        this.SecondValue = 0;
    }

    public PackedPair(int firstValue, int secondValue) {
        FirstValue = firstValue;
        this.SecondValue = secondValue;
    }

    public void Write(BitWriter writer) {
        byte bitCount = this.GetBitCount();
        writer.WriteBits(uint.MinValue, 1);
        writer.WriteBit(false);
        writer.WriteBit(false);
        writer.WriteBit(false);
        writer.WriteBit(false);
        writer.WriteBit(true);
        // The width field is five bits, so the count from GetBitCount must fit in 0 to 31.
        writer.WriteBits((uint) bitCount, (byte) 5);
        writer.WriteBits((uint) FirstValue, bitCount);
        writer.WriteBits((uint) this.SecondValue, bitCount);
    }

    private byte GetBitCount() {
        return((byte)BitWriter.GetBitWidth(BitWriter.GetMaxAbsValue(FirstValue, this.SecondValue, 0, 0), 1U));
    }
}
