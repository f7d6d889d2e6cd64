// Enum held by no folder: the compression method of a zip entry as ZipEntry reads and writes it in the local and
// central headers (the zip format's method numbers: 0 stored, 8 deflated).
internal enum CompressionMethod
{
    Stored = 0,
    Deflated = 8
}
