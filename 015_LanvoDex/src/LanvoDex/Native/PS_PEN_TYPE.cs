/*
 * Pen type: cosmetic is zero and geometric is the 65536 bit.
 */
namespace LanvoDex.Native
{
	internal enum PS_PEN_TYPE
	{
		PS_COSMETIC = 0,
		PS_GEOMETRIC = 65536
	}
}
