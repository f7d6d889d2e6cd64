/*
 * Names the initial states of a region, using consecutive values from 0x10000000 to 0x10000003.
 */
namespace LanvoDex.Graphics.Images.Metafiles
{
    internal enum ObjectRegionInitState
    {
        Rectangle = unchecked(0x10000000),
        GraphpicsPath = unchecked(0x10000001),
        Empty = unchecked(0x10000002),
        Infinity = unchecked(0x10000003)
    }
}
