internal class PackedPair {
    public int FirstValue;
    public int SecondValue;

    public PackedPair() {
        FirstValue = 0;
        this.SecondValue = 0;
    }

    public PackedPair(int A_0, int A_1) {
        FirstValue = A_0;
        this.SecondValue = A_1;
    }

    public void Write(BitWriter A_0) {
        byte @do = this.GetBitCount();
        A_0.WriteBits(uint.MinValue, (byte) 1);
        A_0.WriteBit(false);
        A_0.WriteBit(false);
        A_0.WriteBit(false);
        A_0.WriteBit(false);
        A_0.WriteBit(true);
        // Five bits hold the width, so it must stay at most 31.
        A_0.WriteBits((uint) @do, (byte) 5);
        // The uint cast keeps the two's-complement bit pattern of negative values.
        A_0.WriteBits((uint) FirstValue, @do);
        A_0.WriteBits((uint) this.SecondValue, @do);
    }

    private byte GetBitCount() {
        return((byte)BitWriter.GetBitWidth(BitWriter.GetMaxAbsValue(FirstValue, this.SecondValue, 0, 0), 1U));
    }
}
