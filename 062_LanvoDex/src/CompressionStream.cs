/*
 * Wraps a stream built over an in-memory buffer, passing each write through while keeping a
 * running checksum and byte count of the caller's input. The wrapped stream comes either from a
 * factory given the buffer or from a deflate stream at best compression. Writing only moves
 * forward: reading, seeking, resizing and setting Position all throw. After the last write,
 * GetOutputStream closes the wrapped stream and returns the buffer.
 */
using System;
using System.IO;
using Spire.Compression;
using LanvoDex.Actions;

internal class CompressionStream : Stream
{
    private Stream baseStream;

    private uint checksum;

    private long bytesWritten;

    public override bool CanRead
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return baseStream.CanRead;
        }
    }

    public override bool CanSeek
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return baseStream.CanSeek;
        }
    }

    public override bool CanWrite
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return baseStream.CanWrite;
        }
    }

    /// <summary>
    /// Length and Position report the wrapped stream, not the buffer that GetOutputStream returns.
    /// </summary>
    public override long Length
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return baseStream.Length;
        }
    }

    public override long Position
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return baseStream.Position;
        }
        [System.Runtime.CompilerServices.SpecialName]
        set
        {
            throw new Exception(PdfNamedAction.DecryptString("", 8));
        }
    }

    /// <summary>
    /// Call only after all writes, because the wrapped stream is closed before the buffer is handed
    /// back.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public Stream GetOutputStream()
    {
        baseStream.Close();
        return output;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint GetChecksum()
    {
        return checksum;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetBytesWritten()
    {
        return bytesWritten;
    }

    /// <summary>
    /// Receives what the wrapped stream writes; field initialisers run before either constructor
    /// body, so both constructors wrap a ready buffer.
    /// </summary>
    private MemoryStream output = new MemoryStream();

    private CompressionStream()
    {
        baseStream = CreateDeflateStream(output);
    }

    /// <summary>
    /// The factory is handed the buffer, and the stream it returns becomes the target of every
    /// Write.
    /// </summary>
    public CompressionStream(ZipArchive.StreamFactory factory)
    {
        baseStream = factory(output);
    }

    private Stream CreateDeflateStream(Stream target)
    {
        return new DeflaterStream(CompressionLevel.Best, target);
    }

    public override void Flush()
    {
        baseStream.Flush();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        throw new Exception(PdfNamedAction.DecryptString("", 6));
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new Exception(PdfNamedAction.DecryptString("", 8));
    }

    public override void SetLength(long value)
    {
        throw new Exception(PdfNamedAction.DecryptString("", 10));
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        baseStream.Write(buffer, offset, count);
        // The checksum and count cover the caller's bytes, not the wrapped stream's output, so
        // writes of 10 then 5 bytes leave bytesWritten at 15. Each Update call folds in the
        // previous checksum.
        checksum = ChecksumCalculator2.Update(buffer, offset, count, checksum);
        bytesWritten += count;
    }
}
