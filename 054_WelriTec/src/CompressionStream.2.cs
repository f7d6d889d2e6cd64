/*
 * Provides a write-only Stream that Deflate-compresses everything written to it into another
 * output stream. Compression always runs at the Optimal level. The output stream stays open after
 * this stream is closed. Reading, seeking, length and position all throw. Closing finishes the
 * compressed data.
 */
using Spire.Compression;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields.DropDown;
using WelriTec.Interface;
using Spire.License;
using System;
using System.IO;
internal class CompressionStream : Stream
{
    private System.IO.Compression.DeflateStream compressor;

    public CompressionStream(CompressionLevel level, Stream output)
    {
        // The final true argument leaves the output stream open when the compressor is disposed.
        compressor = new System.IO.Compression.DeflateStream(output, System.IO.Compression.CompressionLevel.Optimal, true);
    }

    /// <summary>
    /// Compresses the first count bytes of buffer. When flush is true, it also pushes pending
    /// compressed data to the output.
    /// </summary>
    public void WriteChunk(byte[] buffer, int count, bool flush)
    {
        compressor.Write(buffer, 0, count);
        if (flush) compressor.Flush();
    }

    /// <summary>
    /// Does nothing, so callers must use WriteChunk with flush set, or Close, to move compressed
    /// bytes to the output.
    /// </summary>
    public override void Flush()
    {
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
        compressor.Write(buffer, offset, count);
    }

    public override void Close()
    {
        // Disposing the DeflateStream writes the last compressed block; the output stays open
        // because of the leaveOpen flag.
        compressor.Dispose();
        base.Close();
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

    public override long Length
    {
        get
        {
            throw new NotImplementedException();
        }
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
}
