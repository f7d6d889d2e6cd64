/*
 * Flag bits for EMF+ path points, kept as a 4-bit field. GdiPathPointType holds the same flags
 * four bits higher: 0x01→16, 0x02→32, 0x08→128.
 */
using System;


namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    [Flags]
    internal enum EmfPlusPathPointTypeFlags : int
    {
        PathPointTypeDashMode = 0x01,
        PathPointTypePathMarker = 0x02,
        PathPointTypeCloseSubpath = 0x08
    }
}
