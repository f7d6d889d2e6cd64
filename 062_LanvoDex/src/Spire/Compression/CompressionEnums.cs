/*
 * Compression settings and ZIP enums. CompressionLevel shares PdfCompressionLevel's numbers, so a
 * cast by value maps None to NoCompression.
 */
namespace Spire.Compression
{
    internal enum CompressionLevel
    {
        NoCompression = 0,
        BestSpeed = 1,
        BelowNormal = 3,
        Normal = 5,
        AboveNormal = 7,
        Best = 9,
    }
}

namespace Spire.Compression.Zip
{
    /// <summary>
    /// Numbers are sparse (Deflated is 8, BZIP2 is 12), so casting any other number gives an
    /// unnamed value.
    /// </summary>
    internal enum CompressionMethod
    {
        Stored = 0,
        Shrunk = 1,
        ReducedFactor1 = 2,
        ReducedFactor2 = 3,
        ReducedFactor3 = 4,
        ReducedFactor4 = 5,
        Imploded = 6,
        Tokenizing = 7,
        Deflated = 8,
        Defalte64 = 9,
        PRWARE = 10,
        BZIP2 = 12,
        LZMA = 14,
        IBMTerse = 18,
        LZ77 = 19,
        PPMd = 98,
    }

    /// <summary>
    /// The enum is backed by short. SizeAfterData (8) is bit 3 and Unicode (2048) is bit 11.
    /// </summary>
    [System.Flags]
    internal enum GeneralPurposeBitFlags : short
    {
        SizeAfterData = 8,
        Unicode = 2048,
    }
}
