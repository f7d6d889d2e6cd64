// Zip compression method and general purpose bit flags of the zip/deflate helpers (ZipEntry, ZipCompressionHelper, blip and OLE codecs); values are the zip format's numbers.
namespace Spire.Compression.Zip
{
    internal enum CompressionMethod
    {
        Stored = 0,
        Deflated = 8,
    }

    // Bit 11 of the entry's general purpose flags: the file name is UTF-8.
    [System.Flags]
    internal enum GeneralPurposeBitFlags : short
    {
        UnicodeFileName = 0x800,
    }
}
