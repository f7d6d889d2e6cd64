/*
 * Byte-sized path point flags; move-to (6) equals line-to combined with Bezier-to.
 */
using System;

namespace LanvoDex.Native
{
	[Flags]
	internal enum PT_POINT_TYPE : byte
	{
		PT_CLOSEFIGURE = 1,
		PT_LINETO = 2,
		PT_BEZIERTO = 4,
		PT_MOVETO = 6
	}
}
