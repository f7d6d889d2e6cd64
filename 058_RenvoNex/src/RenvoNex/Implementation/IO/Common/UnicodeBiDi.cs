/*
 * Bidi modes 0–2; Normal is zero, the default, though declared second.
 */
namespace RenvoNex.Implementation.IO.Common
{
    internal enum UnicodeBiDi
    {
        Embed = 0x1,

        Normal = 0x0,

        Override = 0x2
    }
}
