/*
 * Stream direction; Compress is zero and so the default value.
 */
namespace RenvoNex.Implementation.Common.Zlib
{
    internal enum CompressionMode
    {
        Compress = 0,
        Decompress = 1
    }
}
