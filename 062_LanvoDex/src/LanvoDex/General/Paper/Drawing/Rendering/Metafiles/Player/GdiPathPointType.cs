/*
 * A path point byte holds its type in the low three bits (Mask 7) and its flags above them. For
 * example 0x83 & Mask = 3, which is Bezier, and CloseSubpath (0x80) is also set.
 */
using System;


namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    [Flags]
    internal enum GdiPathPointType
    {
        // see _GpPathPointType
        Invalid = -1,
        Start = 0,
        Line = 1,
        Bezier = 3,
        Mask = 7,
        DashMode = 16,
        Marker = 32,
        CloseSubpath = 128,
        /// <summary>
        /// Same value as Bezier, so both names match 3.
        /// </summary>
        Bezier3 = 3,
    }
}
