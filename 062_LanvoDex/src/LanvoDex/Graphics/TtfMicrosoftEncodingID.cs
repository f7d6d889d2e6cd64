/*
 * Microsoft-platform encoding IDs for TrueType cmap subtables, valued 0 and 1.
 */
namespace LanvoDex.Graphics
{
    internal enum TtfMicrosoftEncodingID
    {
        Undefined = 0,
        Unicode = 1
    }
}
