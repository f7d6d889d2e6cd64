/*
 * Deflate strategies 0–2; Default is zero, so an unset field means Default.
 */
namespace RenvoNex.Implementation.Common.Zlib
{
    internal enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2
    }
}
