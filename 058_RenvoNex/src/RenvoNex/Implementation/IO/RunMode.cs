/*
 * Backed by uint; Text sets only bit 24, and Invalid is zero.
 */
namespace RenvoNex.Implementation.IO
{
    internal enum RunMode : uint
    {
        Invalid = 0,
        Text = 0x01000000
    }
}
