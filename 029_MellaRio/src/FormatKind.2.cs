/// <summary>
/// Byte-backed single-bit values 1, 2, 4 and 8; no member is zero.
/// </summary>
internal enum FormatKind : byte
{
    Flags1 = 1,

    Flags2 = 2,

    Flags4 = 4,

    Flags8 = 8
}
