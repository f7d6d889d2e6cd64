/*
 * Exposes a write-only, non-seekable Stream whose writes are forwarded to a DeflateCompressor
 * built around the target stream given at construction. Write keeps the caller's offset and always
 * passes false as the last argument, while WriteChunk always starts at index 0 and lets the caller
 * choose that flag. Close calls the compressor's adjg before the base Close, so it belongs after
 * the last write.
 */
using System;
using System.IO;
using Spire.Compression;

internal class DeflateWrapperStream: Stream
{
    private DeflateCompressor compressor;

    public DeflateWrapperStream(CompressionLevel level, Stream stream)
    {
        compressor = new DeflateCompressor(stream, true, level, false);
    }

    /// <summary>
    /// Sends the first count bytes of buffer and passes finish straight through, unlike Write,
    /// which always passes false.
    /// </summary>
    public void WriteChunk(byte[] buffer, int count, bool finish)
    {
        compressor.adjf(buffer, 0, count, finish);
    }

    public override bool CanRead
    {
        get { return false; }
    }

    public override bool CanSeek
    {
        get { return false; }
    }

    public override bool CanWrite
    {
        get { return true; }
    }

    /// <summary>
    /// Does nothing, so bytes reach the compressor only through Write or WriteChunk.
    /// </summary>
    public override void Flush()
    {
        return;
    }
   
    public override long Length
    {
        get { throw new NotImplementedException(); }
    }

    public override long Position
    {
        get
        {
            throw new NotImplementedException();
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        throw new NotImplementedException();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotImplementedException();
    }

    public override void SetLength(long value)
    {
        throw new NotImplementedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        compressor.adjf(buffer, offset, count, false);
    }

    public override void Close()
    {
        compressor.adjg();
        base.Close();
    }
}
