/*
 * Pen end cap styles; round is zero, square and flat are separate bits.
 */
namespace LanvoDex.Native
{
	internal enum PS_PEN_CAP_STYLE
	{
		PS_ENDCAP_ROUND = 0,
		PS_ENDCAP_SQUARE = 256,
		PS_ENDCAP_FLAT = 512
	}
}
