/*
 * Original and Full share 0, so Full reads as Original, while Half is 1 and Quarter is 2.
 */
namespace WelriTec
{
    internal enum TextDirection3 : int
    {
        Original = 0,
        Half = 1,
        Quarter = 2,
        Full = 0
    }
}
