/// <summary>
/// Unsigned mask values; Mask1, Mask2 and Mask7 are equal, as are Mask3 and Mask11, and Mask10 is
/// zero, so converting a value back to a name is ambiguous.
/// </summary>
internal enum FlagMask : uint
{
    Mask1 = 805306368u,
    Mask2 = 805306368u,
    Mask3 = 536870912u,
    Mask4 = 939524096u,
    Mask5 = 671088640u,
    Mask6 = 268435456u,
    Mask7 = 805306368u,
    Mask8 = 134217728u,
    Mask9 = 402653184u,
    Mask10 = 0u,
    Mask11 = 536870912u,
}
