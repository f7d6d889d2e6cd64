/*
 * Implements a compression filter that deflates and inflates data entirely in memory. The
 * byte-array and string overloads wrap their input in a MemoryStream, pass it to Compress(Stream)
 * or Inflate(Stream), and turn the returned stream into bytes with PdfStream.thm. Strings are
 * first encoded with GetEncoding, which is UTF-8. The compression level defaults to Normal and is
 * read at each Compress(Stream) call, so changing it affects only later calls.
 */
using global::System;
using global::System.IO;
using global::System.Text;
using global::LanvoDex;
using global::LanvoDex.Actions;

#pragma warning disable 1591, 1574, 0162

internal class FlateCompressor : CompressionFilter
{
    private const int BufferSize = 32;

    /// <summary>
    /// Shared by all instances and filled once by the static constructor from the FlateDecode
    /// filter value.
    /// </summary>
    private static string filterName;

    private PdfCompressionLevel compressionLevel;

    public FlateCompressor()
    {
        compressionLevel = PdfCompressionLevel.Normal;
    }

    public FlateCompressor(PdfCompressionLevel level)
        : this()
    {
        compressionLevel = level;
    }

    public string GetFilterName()
    {
        return filterName;
    }

    public CompressionType GetCompressionType()
    {
        return CompressionType.Zlib;
    }

    public Encoding GetEncoding()
    {
        return Encoding.UTF8;
    }

    public PdfCompressionLevel GetCompressionLevel()
    {
        return compressionLevel;
    }

    public void SetCompressionLevel(PdfCompressionLevel level)
    {
        // Setting the same level changes nothing, and either way the level in force is picked up
        // at the next Compress(Stream).
        if (compressionLevel == level)
        {
            return;
        }

        compressionLevel = level;
    }

    public byte[] Compress(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }

        byte[] result = null;
        using (MemoryStream source = new MemoryStream(data))
        {
            using (Stream compressed = Compress(source))
            {
                result = PdfStream.thm(compressed);
            }
        }

        return result;
    }

    public Stream Compress(Stream input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        MemoryStream output = new MemoryStream();
        PdfCompressionLevel level = GetCompressionLevel();
        DeflateOutputStream writer = new DeflateOutputStream(output, (Spire.Compression.CompressionLevel)level, false);
        // The whole input is copied from position 0 into one array sized by Length, so the stream
        // must support Length and seeking. A single Read call is used to fill the array.
        byte[] data = new byte[input.Length];
        input.Position = 0;
        input.Read(data, 0, data.Length);
        writer.Write(data, 0, data.Length, true);
        return output;
    }

    public byte[] Compress(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }

        byte[] result = null;
        byte[] data = GetEncoding().GetBytes(text);
        using (MemoryStream source = new MemoryStream(data))
        {
            using (Stream compressed = Compress(source))
            {
                result = PdfStream.thm(compressed);
            }
        }

        return result;
    }

    public byte[] Decompress(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        byte[] result = null;
        // The string's UTF-8 bytes are treated as the compressed data to inflate.
        byte[] data = GetEncoding().GetBytes(text);
        using (MemoryStream source = new MemoryStream(data))
        {
            using (Stream inflated = Inflate(source))
            {
                result = PdfStream.thm(inflated);
            }
        }

        return result;
    }

    public byte[] Decompress(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        // An empty array is returned as the same instance, without creating an inflater.
        if (data.Length == 0)
        {
            return data;
        }

        byte[] result = null;
        using (MemoryStream source = new MemoryStream(data))
        {
            using (Stream inflated = Inflate(source))
            {
                result = PdfStream.thm(inflated);
            }
        }

        return result;
    }

    public Stream Inflate(Stream input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        MemoryStream output = new MemoryStream();
        InflateStream inflater = new InflateStream(input);
        // Inflated bytes are copied in 32-byte chunks until Read returns 0, so the whole result is
        // held in the returned MemoryStream.
        byte[] buffer = new byte[BufferSize];
        int read;
        while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, read);
        }

        return output;
    }

    static FlateCompressor()
    {
        filterName = global::LanvoDex.StreamFilters.FlateDecode.ToString();
    }
}
