/// <summary>
/// Flags for the values 4 to 32 only; bits 1 and 2 have no names.
/// </summary>
[System.Flags]
internal enum ExportOptions : int {
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
}
