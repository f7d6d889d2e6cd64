/*
 * Gradient brush option bits that combine with OR, so Matrix | Blend gives 0x0A.
 */
using System;

namespace LanvoDex.Graphics.Images.Metafiles
{
	[Flags]
	internal enum GradientBrushFlags
	{
		Default = 0x0,
		Matrix = 0x2,
		ColorBlend = 0x4,
		Blend = 0x8,
		FocusScales = 0x40,
		GammaCorrection = 0x80,
	}
}
