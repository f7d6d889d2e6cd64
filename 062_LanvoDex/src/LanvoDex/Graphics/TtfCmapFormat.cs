/*
 * TrueType cmap subtable formats, valued 0, 4 and 6 to match the format numbers.
 */
namespace LanvoDex.Graphics
{
    internal enum TtfCmapFormat
    {
        Apple = 0,
        Microsoft = 4,
        Trimmed = 6
    }
}
