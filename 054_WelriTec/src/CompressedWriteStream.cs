/*
 * Presents a compressor as a write-only, non-seekable Stream. Bytes passed to Write or WriteChunk
 * go straight to the wrapped CompressorStream, and Close calls Finish on it before the base close.
 * Write always passes false for the final flag, so only WriteChunk can mark a chunk as the last
 * one. Flush does nothing, and reading, seeking, Length and Position all throw
 * NotSupportedException.
 */
using System;
using System.IO;
using Spire.Compression;

class CompressedWriteStream : Stream
{
    private CompressorStream compressor;

    public CompressedWriteStream(CompressionLevel level, Stream stream)
    {
        compressor = new CompressorStream(stream, true, level, false);
    }

    #region Stream

    /// <summary>
    /// Writes count bytes from the start of buffer and passes isFinal through, so the caller
    /// decides which chunk ends the compressed data.
    /// </summary>
    public void WriteChunk(byte[] buffer, int count, bool isFinal)
    {
        compressor.WriteData(buffer, 0, count, isFinal);
    }

    public override bool CanRead
    {
        get
        {
            return false;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return true;
        }
    }

    public override void Flush()
    {
    }

    public override long Length
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    public override long Position
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        compressor.WriteData(buffer, offset, count, false);
    }

    public override void Close()
    {
        // Finish runs before base.Close, so the compressor is told the data has ended before the
        // stream is closed.
        compressor.Finish();
        base.Close();
    }

    #endregion
}
