/*
 * TrueType platform IDs numbered 0 to 3, with Microsoft as 3.
 */
namespace LanvoDex.Graphics
{
    internal enum TtfPlatformID
    {
        AppleUnicode,
        Macintosh,
        Iso,
        Microsoft
    }
}
