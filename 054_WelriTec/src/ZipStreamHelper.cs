/*
 * Compresses and decompresses byte arrays and streams using either the Stored or the Deflated
 * method. Every public method goes through CreateStream, which wraps the given stream in a
 * compressing or decompressing stream. The helper then hands the streams to StringUtil.ᜀ or writes
 * directly, and disposes the wrapper in a finally block. The byte-array variants wrap arrays in
 * MemoryStreams and return the results via ToArray.
 */
using System;
using System.IO;

using Spire.Compression.Zip;

internal class ZipStreamHelper
{
    private ZipStreamHelper()
    {
    }
    public static byte[] DecompressBytesWithSize(byte[] data, int expectedSize, CompressionMethod method)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        byte[] result;
        try
        {
            result = ZipStreamHelper.DecompressStreamWithSize(memoryStream, expectedSize, method);
        }
        finally
        {
            if (memoryStream != null)
            {
                ((IDisposable)memoryStream).Dispose();
            }
        }
        return result;
    }
    public static byte[] DecompressStreamWithSize(Stream source, int expectedSize, CompressionMethod method)
    {
        // A zero expectedSize falls back to the source length. The value only sets the output
        // stream's initial capacity, and the output can still grow beyond it.
        if (expectedSize == 0)
        {
            expectedSize = (int)source.Length;
        }
        MemoryStream memoryStream = new MemoryStream(expectedSize);
        Stream stream = ZipStreamHelper.CreateStream(method, source, CompressionMode.Decompress);
        try
        {
            StringUtil.ᜀ(stream, memoryStream);
        }
        finally
        {
            if (stream != null)
            {
                ((IDisposable)stream).Dispose();
            }
        }
        return memoryStream.ToArray();
    }
    public static byte[] CompressBytes(byte[] data, CompressionMethod method)
    {
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            result = ZipStreamHelper.CompressToBytes(memoryStream, method);
        }
        return result;
    }
    public static byte[] CompressToBytes(Stream source, CompressionMethod method)
    {
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            ZipStreamHelper.CompressInto(source, memoryStream, method);
            result = memoryStream.ToArray();
        }
        return result;
    }
    /// <summary>
    /// Returns the number of bytes added to target. This is measured after the compression stream
    /// is disposed, so it also counts anything written to target on disposal.
    /// </summary>
    public static int CompressInto(Stream source, MemoryStream target, CompressionMethod method)
    {
        int position = (int)target.Position;
        Stream stream = ZipStreamHelper.CreateStream(method, target, CompressionMode.Compress);
        try
        {
            StringUtil.ᜀ(source, stream);
        }
        finally
        {
            if (stream != null)
            {
                ((IDisposable)stream).Dispose();
            }
        }
        return (int)target.Position - position;
    }
    /// <summary>
    /// Compresses only count bytes starting at offset. The return value is measured the same way as
    /// in CompressInto.
    /// </summary>
    public static int CompressRangeInto(byte[] data, int offset, int count, Stream target, CompressionMethod method)
    {
        int position = (int)target.Position;
        Stream stream = ZipStreamHelper.CreateStream(method, target, CompressionMode.Compress);
        try
        {
            stream.Write(data, offset, count);
        }
        finally
        {
            if (stream != null)
            {
                ((IDisposable)stream).Dispose();
            }
        }
        return (int)(target.Position - position);
    }
    private static Stream CreateStream(CompressionMethod method, Stream baseStream, CompressionMode mode)
    {
        // Only Stored and Deflated are accepted. Any other method throws InvalidOperationException
        // before anything is written.
        if (method == CompressionMethod.Stored)
        {
            return new StoredCompressionStream(baseStream, mode, true);
        }
        if (method != CompressionMethod.Deflated)
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.b("产䀉唋读前嘏哑", 10));
        }
        return new DeflateCompressionStream(baseStream, mode, true);
    }
}
