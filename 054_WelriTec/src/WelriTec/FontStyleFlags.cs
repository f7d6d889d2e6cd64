/*
 * Twelve style flags, each a single bit from 1 (Bold) to 2048 (Spacing), so they combine freely:
 * Bold | Italic | Underline is 7.
 */
using System;

namespace WelriTec
{
    [Flags]
    internal enum FontStyleFlags : int
    {
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strike = 8,
        Shadow = 16,
        Outline = 32,
        Emboss = 64,
        Engrave = 128,
        Hidden = 256,
        Caps = 512,
        SmallCaps = 1024,
        Spacing = 2048
    }
}
