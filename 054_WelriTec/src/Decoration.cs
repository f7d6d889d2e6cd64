/// <summary>
/// Six single-bit flags from 1 through 32 that can be combined; zero has no name.
/// </summary>
[System.Flags]
internal enum Decoration : int {
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
}
