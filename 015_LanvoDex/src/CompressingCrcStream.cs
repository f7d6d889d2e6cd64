/*
 * Wraps an in-memory buffer in a write-only stream. Each Write goes to an inner stream that
 * targets the buffer, while a running CRC and a byte count are kept over the caller's uncompressed
 * bytes. The inner stream is either a best-level deflate compressor or whatever a supplied factory
 * builds. Callers write everything, then call FinishAndGetOutput to close the inner stream and
 * take the buffer. Reading, seeking, resizing and setting Position all throw.
 */
using System;
using System.IO;
using Spire.Compression;
using LanvoDex.Actions;

internal class CompressingCrcStream : Stream
{
    private Stream frstStream;

    private uint iMD5;

    private long iPosition;

    public override bool CanRead
    {
        get
        {
            return this.frstStream.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return this.frstStream.CanSeek;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return this.frstStream.CanWrite;
        }
    }

    public override long Length
    {
        get
        {
            return this.frstStream.Length;
        }
    }

    public override long Position
    {
        get
        {
            return this.frstStream.Position;
        }
        set
        {
            throw new Exception(PdfNamedAction.b("!.0:399=72,0)+1", 12));
        }
    }

    public Stream FinishAndGetOutput()
    {
        // The buffer itself is returned, not a copy, and its position is not reset here.
        this.frstStream.Close();
        return this.memoryStream;
    }

    public uint GetCrc()
    {
        return this.iMD5;
    }

    public long GetBytesWritten()
    {
        return this.iPosition;
    }

    /// <summary>
    /// The initializer runs before either constructor body, so the inner stream is always handed an
    /// existing buffer.
    /// </summary>
    private MemoryStream memoryStream = new MemoryStream();

    private CompressingCrcStream()
    {
        this.frstStream = this.CreateDeflateStream(this.memoryStream);
    }

    public CompressingCrcStream(CMapCollection.StreamFactory A_0)
    {
        this.frstStream = A_0.Invoke(this.memoryStream);
    }

    private Stream CreateDeflateStream(Stream A_0)
    {
        return new DeflateCompressor(CompressionLevel.Best, A_0);
    }

    public override void Flush()
    {
        this.frstStream.Flush();
    }

    public override int Read(byte[] A_0, int A_1, int A_2)
    {
        throw new Exception(PdfNamedAction.b("\u0007\u000f\u001b", 0));
    }

    public override long Seek(long A_0, SeekOrigin A_1)
    {
        throw new Exception(PdfNamedAction.b("/-829>", 8));
    }

    public override void SetLength(long A_0)
    {
        throw new Exception(PdfNamedAction.b("\u001d\u0017\u001d\u0017\u001e\u0016\u001c", 12));
    }

    public override void Write(byte[] A_0, int A_1, int A_2)
    {
        this.frstStream.Write(A_0, A_1, A_2);
        // The CRC covers the bytes before compression. It is updated only after the inner write
        // returns, so a write that throws leaves the CRC and the count unchanged.
        this.iMD5 = CrcCalculator.Update(A_0, A_1, A_2, this.iMD5);
        // Counts input bytes, not compressed output: three writes of 100 bytes give 300 whatever
        // size the compressed data is.
        this.iPosition += (long)A_2;
    }
}
