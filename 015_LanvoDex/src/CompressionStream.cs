/*
 * Write-only stream wrapper that forwards bytes to a DeflateStreamWriter built over the given
 * output stream. Write passes each chunk with the end flag false, FlushBlock passes a chunk from
 * offset zero and lets the caller choose the end flag, and Close calls FinalFinish on the writer
 * before closing the base stream. The reading, seeking, length and position members throw.
 */
using System;
using System.IO;
using Spire.Compression;

class CompressionStream: Stream
{
    private DeflateStreamWriter stream = null;

    public CompressionStream(CompressionLevel level, Stream stream)
    {
        this.stream = new DeflateStreamWriter(stream, true, level, false);
    }                

    public void FlushBlock(byte[] buffer, int count, bool end)
    {
        this.stream.InternalWrite(buffer, 0, count, end);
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
    /// No call reaches the writer here, so output moves only through Write, FlushBlock and Close.
    /// </summary>
    public override void Flush()
    {
        //do nothing
    }

    public override Int64 Length
    {
        get { throw new NotImplementedException(); }
    }

    public override Int64 Position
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

    public override Int64 Seek(Int64 offset, SeekOrigin origin)
    {
        throw new NotImplementedException();
    }

    public override void SetLength(Int64 value)
    {
        throw new NotImplementedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        this.stream.InternalWrite(buffer, offset, count, false);
    }

    public override void Close()
    {
        this.stream.FinalFinish();
        base.Close();
    }        

}
