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
    private DeflateCompressor compressor;

    public CompressionStream(CompressionLevel level, Stream output)
    {
        compressor = new DeflateCompressor(output, true, level, false);
    }

    public void WriteChunk(byte[] buffer, int count, bool flush)
    {
        compressor.vtr(buffer, 0, count, flush);
    }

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
        compressor.vtr(buffer, offset, count, false);
    }

    public override void Close()
    {
        compressor.vts();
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
