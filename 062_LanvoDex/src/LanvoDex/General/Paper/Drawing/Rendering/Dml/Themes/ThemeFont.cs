/*
 * Each value packs a font group into bits 16–23 (Major 0x10000, Minor 0x20000) and a script region
 * into the low 16 bits, so masking splits them: MinorBidi 0x00020002 & GroupMask = Minor and &
 * RegionMask = Bidi. Regions are the numbers 1–4, not single bits: EastAsia (3) shares bits with
 * Ascii and Bidi, so a region is identified by equality after masking.
 */
using System;
using System.Text;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes
{
    [Flags]
    internal enum ThemeFont
    {
        None = 0x00000000,

        // Normal Values
        MajorAscii = 0x00010001,
        MajorBidi = 0x00010002,
        MajorEastAsia = 0x00010003,
        MajorHAnsi = 0x00010004,
        MinorAscii = 0x00020001,
        MinorBidi = 0x00020002,
        MinorEastAsia = 0x00020003,
        MinorHAnsi = 0x00020004,

        // Masks
        GroupMask = 0x00FF0000,

        Major = 0x00010000,
        Minor = 0x00020000,

        RegionMask = 0x0000FFFF,

        Ascii = 0x00000001,
        Bidi = 0x00000002,
        EastAsia = 0x00000003,
        HAnsi = 0x00000004
    }
}
