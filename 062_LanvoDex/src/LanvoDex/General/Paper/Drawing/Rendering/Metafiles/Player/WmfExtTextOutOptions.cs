/*
 * Text-output option bits for WMF records. They match the same-named EmfExtTextOutOptions values,
 * which add NoRect, SmallChars, IgnoreLanguage and ReverseIndexMap.
 */
using System;


namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    [Flags]
    internal enum WmfExtTextOutOptions
    {
        Opaque = 2,
        Clipped = 4,
        GlyphIndex = 16,
        RtlReading = 128,
        NumericsLocal = 1024,
        NumericsLatin = 2048,
        Pdy = 8192
    }
}
