/*
 * Three-bit field at bits 27–29 of a uint, read with & Mask: codes 1–6 are multiples of
 * 0x08000000, and several names share one value, such as NonSpace, Last and LastText.
 */
namespace RenvoNex.Implementation.IO
{
    internal enum RunTextType : uint
    {
        Last = 805306368u,
        LastText = 805306368u,
        LastWhitespace = 536870912u,
        Mask = 939524096u,
        Nbsp = 671088640u,
        NewLine = 268435456u,
        NonSpace = 805306368u,
        Space = 134217728u,
        Tabulation = 402653184u,
        Unknown = 0u,
        UnusualWhitespace = 536870912u,
    }
}
