/// <summary>
/// Ten single-bit flags, Bit0 = 1 through Bit9 = 512; no member names zero.
/// </summary>
[System.Flags]
internal enum Attributes2 : int {
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
    Bit6 = 64,
    Bit7 = 128,
    Bit8 = 256,
    Bit9 = 512,
}
