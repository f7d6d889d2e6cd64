/// <summary>
/// Four single-bit flags from 1 to 8, listed highest first; no member names zero.
/// </summary>
[System.Flags]
internal enum Permissions : int {
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
}
