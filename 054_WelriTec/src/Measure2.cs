[System.Flags]
internal enum Measure2 : int {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
}
