/// <summary>
/// Seven single-bit flags from 1 to 64, plus None for zero.
/// </summary>
[System.Flags]
internal enum Options : int {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
    Bit6 = 64,
}
