/*
 * Macintosh encoding IDs for TrueType, numbered 0 Roman, 1 Japanese and 2 Chinese.
 */
namespace LanvoDex.Graphics
{
    internal enum TtfMacintoshEncodingID
    {
        Roman,
        Japanese,
        Chinese
    }
}
