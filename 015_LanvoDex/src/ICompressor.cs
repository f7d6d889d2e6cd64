/*
 * Reports its CompressionType and turns a string into compressed bytes.
 */
using LanvoDex;

internal interface ICompressor
{
    [System.Runtime.CompilerServices.SpecialName]
    CompressionType Compression();

    byte[] Compress(string text);
}
