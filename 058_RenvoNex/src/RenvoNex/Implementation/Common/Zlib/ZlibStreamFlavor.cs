/*
 * Stream framing choices tagged 1950–1952; no member is zero, so default names none.
 */
namespace RenvoNex.Implementation.Common.Zlib
{
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }
}
