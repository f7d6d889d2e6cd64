/*
 * Declares a compressor that compresses and decompresses byte arrays, text and streams, and
 * reports its name and type.
 */
using System.IO;
using LanvoDex;

internal interface ICompressor
{
    // Properties
    CompressionType CompressionType { get; }
    string Name { get; }

    // Methods
    byte[] Compress(byte[] data);
    byte[] Compress(string text);
    Stream Compress(Stream stream);
    byte[] Decompress(byte[] data);
    /// <summary>
    /// Takes text input but still returns bytes.
    /// </summary>
    byte[] Decompress(string text);
    Stream Decompress(Stream stream);
}
