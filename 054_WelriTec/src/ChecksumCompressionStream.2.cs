/*
 * Wraps a stream that writes into an in-memory buffer, by default a best-level compression stream,
 * and keeps a running checksum and byte count of everything written. Write forwards the bytes,
 * then updates the checksum and the count from the same input bytes, so both describe the data
 * before the wrapped stream transforms it. GetCompressedData closes the wrapped stream and hands
 * back the buffer, so it belongs after the last Write.
 */
using System;
using System.IO;

internal class ChecksumCompressionStream : Stream
{
    /// <summary>
    /// Receives what the wrapped stream produces; field initializers run before constructor bodies,
    /// so it exists before output is built around it.
    /// </summary>
    private MemoryStream buffer = new MemoryStream();
    private Stream output;
    private uint checksum;
    private long bytesWritten;

    private ChecksumCompressionStream()
    {
        this.output = this.CreateDefaultStream(this.buffer);
    }

    public ChecksumCompressionStream(ContentWriter2.StreamFactory factory)
    {
        // The factory gets the buffer and decides which stream sits in front of it.
        this.output = factory(this.buffer);
    }

    private Stream CreateDefaultStream(Stream stream)
    {
        return new CompressionStream(Spire.Compression.CompressionLevel.Best, stream);
    }

    public Stream GetCompressedData()
    {
        // Closing the wrapped stream ends writing through it before the buffer is returned.
        this.output.Close();
        return this.buffer;
    }

    public override void Flush()
    {
        this.output.Flush();
    }

    public uint Checksum()
    {
        return this.checksum;
    }

    public long BytesWritten()
    {
        return this.bytesWritten;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        // Only writing is supported; reading, seeking, resizing and setting Position all throw.
        throw new Exception(WelriTec.BookmarkStart.b("", 5));
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new Exception(WelriTec.BookmarkStart.b("", 3));
    }

    public override void SetLength(long value)
    {
        throw new Exception(WelriTec.BookmarkStart.b("", 8));
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        this.output.Write(buffer, offset, count);
        // Each call feeds the previous checksum back in, starting from zero.
        this.checksum = ChecksumHelper.Update(buffer, offset, count, this.checksum);
        this.bytesWritten += count;
    }

    public override bool CanRead
    {
        get
        {
            return this.output.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return this.output.CanSeek;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return this.output.CanWrite;
        }
    }

    /// <summary>
    /// Length and Position report the wrapped stream, not the count of input bytes kept in
    /// bytesWritten.
    /// </summary>
    public override long Length
    {
        get
        {
            return this.output.Length;
        }
    }

    public override long Position
    {
        get
        {
            return this.output.Position;
        }
        set
        {
            throw new Exception(WelriTec.BookmarkStart.b("", 6));
        }
    }
}
