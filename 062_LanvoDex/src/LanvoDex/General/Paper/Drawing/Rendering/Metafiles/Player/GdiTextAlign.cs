/*
 * Text alignment bits in which the horizontal and vertical choices are multi-bit fields, and Left,
 * Top and NoUpdateCP are all 0. To read a choice, mask with Horizontal or Vertical and compare; a
 * plain bit test fails because Center (6) & Right (2) is nonzero.
 */
using System;

namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    [Flags]
    internal enum GdiTextAlign
    {
        NoUpdateCP = 0x00000000,
        UpdateCP = 0x00000001,
        Left = 0x00000000,
        Right = 0x00000002,
        Center = 0x00000006,
        Top = 0x00000000,
        Bottom = 0x00000008,
        Baseline = 0x00000018,
        RtlReading = 0x00000100,
        /// <summary>
        /// 0|2|6 = 6, the same value as Center.
        /// </summary>
        Horizontal = Left | Right | Center,
        /// <summary>
        /// 0|8|0x18 = 0x18, the same value as Baseline.
        /// </summary>
        Vertical = Top | Bottom | Baseline
    }
}
