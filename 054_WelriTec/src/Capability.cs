/// <summary>
/// Five single-bit flags from 1 to 16 that can be combined; no member for zero.
/// </summary>
[System.Flags]
internal enum Capability : int {
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
}
