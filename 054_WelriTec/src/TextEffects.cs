/// <summary>
/// Flags from 32 to 1024; Bits9And10 is 1536, and Combined is 672, which is Bit9|Bit7|Bit5.
/// </summary>
[System.Flags]
internal enum TextEffects : int {
    None = 0,
    Bit5 = 32,
    Bit6 = 64,
    Bit7 = 128,
    Bit8 = 256,
    Bit9 = 512,
    Bit10 = 1024,
    Bits9And10 = 1536,
    Combined = 672,
}
