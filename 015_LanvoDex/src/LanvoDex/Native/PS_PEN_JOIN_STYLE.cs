/*
 * Pen join styles; round is zero, bevel and miter are separate bits.
 */
namespace LanvoDex.Native
{
	internal enum PS_PEN_JOIN_STYLE
	{
		PS_JOIN_ROUND = 0,
		PS_JOIN_BEVEL = 4096,
		PS_JOIN_MITER = 8192
	}
}
