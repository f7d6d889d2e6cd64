/*
 * Pixel offset modes 0–4. Invalid is -1, below that range.
 */
using System;


namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiPixelOffsetMode
    {
        Invalid = -1,
        GdiDefault = 0,
        HighSpeed = 1,
        HighQuality = 2,
        None = 3,
        Half = 4
    }
}
