/*
 * Bit flags for the options field of an EMF text-output record. Each value is a power of two, so
 * options combine with OR; for example Opaque|Clipped = 6.
 */
using System;


namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    [Flags]
    internal enum EmfExtTextOutOptions
    {
        Opaque = 2,
        Clipped = 4,
        GlyphIndex = 16,
        RtlReading = 128,
        NoRect = 256,
        SmallChars = 512,
        NumericsLocal = 1024,
        NumericsLatin = 2048,
        IgnoreLanguage = 4096,
        Pdy = 8192,
        ReverseIndexMap = 65536
    }
}
