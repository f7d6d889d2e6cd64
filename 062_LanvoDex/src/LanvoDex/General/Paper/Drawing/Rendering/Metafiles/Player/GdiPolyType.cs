/*
 * Bits that combine with OR. Default (0) means neither bit is set, and Poly16|PolyTo is 3.
 */
using System;


namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    [Flags]
    internal enum GdiPolyType
    {
        Default = 0x00000000,
        Poly16 = 0x00000001,
        PolyTo = 0x00000002
    }
}
