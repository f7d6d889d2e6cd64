/*
 * Compresses and decompresses byte arrays, strings and streams in the Flate format used by PDF
 * streams. The byte and string entry points wrap their input in a MemoryStream, pass it through
 * CompressStream or DecompressStream, and read the result with PdfStream.ReadStreamBytes. They
 * then dispose both streams in nested finally blocks. Each instance holds its own compression
 * level, which defaults to Normal. The filter name is static and shared by all instances.
 */
using Spire.Compression;
using LanvoDex;
using LanvoDex.Actions;
using System;
using System.IO;
using System.Text;
#pragma warning disable 109
internal class FlateStreamCompressor : ICompressor
{
    private const int BufferSize = 32;
    /// <summary>
    /// Set once by the static constructor to the text of StreamFilters.FlateDecode, so every
    /// instance reports the same filter name.
    /// </summary>
    private static string filterName;
    private PdfCompressionLevel compressionLevel;
    public FlateStreamCompressor()
    {
        compressionLevel = PdfCompressionLevel.Normal;
    }
    /// <summary>
    /// Chains to the parameterless constructor, so Normal is set first and then replaced by level.
    /// </summary>
    public FlateStreamCompressor(PdfCompressionLevel level)
        : this()
    {
        compressionLevel = level;
    }
    public string FilterName
    {
        get
        {
            return filterName;
        }
    }
    /// <summary>
    /// Reports Zlib for every instance, whatever the compression level is.
    /// </summary>
    public CompressionType Compression()
    {
        return CompressionType.Zlib;
    }
    public Encoding TextEncoding
    {
        get
        {
            // CompressString and DecompressString use this to turn text into bytes, so a character
            // such as "é" becomes two bytes before processing.
            return Encoding.UTF8;
        }
    }
    public PdfCompressionLevel CompressionLevel
    {
        get
        {
            return compressionLevel;
        }
        set
        {
            if (compressionLevel == value)
            {
                return;
            }
            compressionLevel = value;
        }
    }
    /// <summary>
    /// Unlike Decompress, this has no shortcut for an empty array: empty input still passes through
    /// the compressor.
    /// </summary>
    public byte[] Compress(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        byte[] result = null;
        MemoryStream memoryStream = new MemoryStream(data);
        try
        {
            Stream stream = CompressStream(memoryStream);
            try
            {
                // The inner finally releases the compressed stream even if reading throws, and the
                // outer finally then releases the source stream.
                result = PdfStream.ReadStreamBytes(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        finally
        {
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
        return result;
    }
    public Stream CompressStream(Stream input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("v¥¨ª«¼¾Ýº½¼¸¿_Äû", 9));
        }
        MemoryStream memoryStream = new MemoryStream();
        // The level is cast by its numeric value, so PdfCompressionLevel and Spire's
        // CompressionLevel must use matching numbers for the same setting.
        DeflateStreamWriter writer = new DeflateStreamWriter(memoryStream, (Spire.Compression.CompressionLevel)CompressionLevel, false);
        // The whole input is read from position 0 whatever its current position, so the stream
        // must be seekable, report a Length and fit in one array.
        byte[] array = new byte[input.Length];
        input.Position = 0L;
        input.Read(array, 0, array.Length);
        writer.aaus(array, 0, array.Length, true);
        // Returns the MemoryStream the writer filled; the caller owns it and must dispose it, as
        // the byte-array wrappers do.
        return memoryStream;
    }
    public byte[] CompressString(string text)
    {
        byte[] result = null;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("w¨£ª¯¤½¼«¨¾¼·À®½°¸¬]¾â", 12));
        }
        byte[] bytes = TextEncoding.GetBytes(text);
        MemoryStream memoryStream = new MemoryStream(bytes);
        try
        {
            Stream stream = CompressStream(memoryStream);
            try
            {
                result = PdfStream.ReadStreamBytes(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        finally
        {
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
        return result;
    }
    /// <summary>
    /// The text is encoded with TextEncoding and its bytes are treated as compressed data, so only
    /// text whose encoded bytes form a valid stream decompresses.
    /// </summary>
    public byte[] DecompressString(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("̫", 5));
        }
        byte[] result = null;
        byte[] bytes = TextEncoding.GetBytes(text);
        MemoryStream memoryStream = new MemoryStream(bytes);
        try
        {
            Stream stream = DecompressStream(memoryStream);
            try
            {
                result = PdfStream.ReadStreamBytes(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        finally
        {
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
        return result;
    }
    public byte[] Decompress(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("Ѭ\u0001Ϣ\u0003Ϥϰϥϣ\u0001ϡϔϟΑξΨҿ\u0001ҤϲЬС\u0010Ѵϲ", 2));
        }
        // An empty array is returned as the same instance, without creating an inflater.
        if (data.Length == 0)
        {
            return data;
        }
        byte[] result = null;
        MemoryStream memoryStream = new MemoryStream(data);
        try
        {
            Stream stream = DecompressStream(memoryStream);
            try
            {
                result = PdfStream.ReadStreamBytes(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        finally
        {
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
        return result;
    }
    public Stream DecompressStream(Stream input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(" \u0087\u0090\u0010\u008d{\u008cw\b\u001c\f\u001d\u0002\u0006\u000b\u000b", 18));
        }
        MemoryStream memoryStream = new MemoryStream();
        // Unlike CompressStream, this reads the input from its current position without resetting
        // it.
        Inflater inflater = new Inflater(input);
        byte[] buffer = new byte[32];
        int count;
        // Copies at most 32 bytes per read until Read returns 0. For example, 70 decompressed
        // bytes arrive as chunks of 32, 32 and 6.
        while ((count = inflater.Read(buffer, 0, buffer.Length)) > 0)
        {
            memoryStream.Write(buffer, 0, count);
        }
        return memoryStream;
    }
    static FlateStreamCompressor()
    {
        // Runs once before first use of the type, so FilterName is set before any instance can
        // return it.
        filterName = StreamFilters.FlateDecode.ToString();
    }
}
