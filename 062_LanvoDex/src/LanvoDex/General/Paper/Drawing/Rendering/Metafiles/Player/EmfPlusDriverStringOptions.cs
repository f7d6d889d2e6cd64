/*
 * Bit flags of an EMF+ driver-string record. When CmapLookup is set, the glyph values are
 * character codes rather than glyph indices.
 */
using System;


namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    [Flags]
    internal enum EmfPlusDriverStringOptions : int
    {
        CmapLookup = 0x00000001,
        Vertical = 0x00000002,
        RealizedAdvance = 0x00000004,
        LimitSubpixel = 0x00000008
    }
}
