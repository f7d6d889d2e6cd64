/*
 * Region start states share the 0x10000000 base and differ only in the low two bits.
 */
namespace LanvoDex.Graphics.Images.Metafiles
{
	internal enum ObjectRegionInitState
	{
		Rectangle = 0x10000000,
		GraphpicsPath = 0x10000001,
		Empty = 0x10000002,
		Infinity = 0x10000003
	}
}
