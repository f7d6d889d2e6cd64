/// <summary>
/// Byte-packed overlay struct. ShortValue sits alone at offset 0, while NativeValue, ByteValue,
/// IntValue, BoolValue, LongValue, DoubleValue and ShortAlt all share storage from offset 8, so
/// writing one changes the others. NativeAlt at offset 12 overlaps bytes 4 onward of that shared
/// slot.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Pack = 1)]
internal struct ValueUnion {
    [System.Runtime.InteropServices.FieldOffset(0)]
    public short ShortValue;
    [System.Runtime.InteropServices.FieldOffset(8)]
    public System.IntPtr NativeValue;
    [System.Runtime.InteropServices.FieldOffset(8)]
    public byte ByteValue;
    [System.Runtime.InteropServices.FieldOffset(8)]
    public int IntValue;
    [System.Runtime.InteropServices.FieldOffset(8)]
    public bool BoolValue;
    [System.Runtime.InteropServices.FieldOffset(8)]
    public long LongValue;
    [System.Runtime.InteropServices.FieldOffset(8)]
    public double DoubleValue;
    [System.Runtime.InteropServices.FieldOffset(8)]
    public short ShortAlt;
    [System.Runtime.InteropServices.FieldOffset(12)]
    public System.IntPtr NativeAlt;
}
