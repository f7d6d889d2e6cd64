/// <summary>
/// Reverses the low 16 bits of a value: each nibble is bit-reversed through a 16-entry table and
/// moved to the mirrored nibble position, so 1 becomes bit pattern 0x8000.
/// </summary>
internal class BitReverser {
    private static readonly byte[] nibbleReverseTable;
    public static readonly int[] CharCodeMap;
    
    public static short ReverseNibbles(int A_0) {
        return (short)(nibbleReverseTable[A_0 & 15] << 12 | nibbleReverseTable[A_0 >> 4 & 15] << 8 | nibbleReverseTable[A_0 >> 8 & 15] << 4 | nibbleReverseTable[A_0 >> 12]);
    }
    
    static BitReverser() {
        nibbleReverseTable = new byte[] { 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15 };
        CharCodeMap = new int[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };
    }
}
