/*
 * Deflate method kinds, implicitly numbered 0–2; Store is the default.
 */
namespace RenvoNex.Implementation.Common.Zlib
{
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
