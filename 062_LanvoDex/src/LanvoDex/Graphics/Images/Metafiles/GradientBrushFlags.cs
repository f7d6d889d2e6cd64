/*
 * Bit flags for gradient brush options, combined with OR; Default is zero, so it means that no
 * flag is set.
 */
using System;

namespace LanvoDex.Graphics.Images.Metafiles
{
    [Flags]
    internal enum GradientBrushFlags
    {
        Default = 0x00,
        Matrix = 0x02,
        ColorBlend = 0x04,
        Blend = 0x08,
        FocusScales = 0x40,
        GammaCorrection = 0x80
    }
}
