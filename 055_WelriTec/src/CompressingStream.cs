/*
 * Forwards written bytes to an output stream built over a private MemoryStream, and keeps a
 * running checksum and byte count of that input. The output comes from a caller's
 * ZipArchive.CompressorFactory or, in the private constructor, from a CompressionStream at Best
 * level. Callers write everything first, then call Finish to close the output and take the buffer.
 */
using System;

internal class CompressingStream : System.IO.Stream
{
    private System.IO.MemoryStream buffer = new System.IO.MemoryStream();
    private System.IO.Stream output;
    private uint checksum;
    private long bytesWritten;
    private CompressingStream()
    {
        output = CreateOutStream(buffer);
    }

    public CompressingStream(ZipArchive.CompressorFactory factory)
    {
        output = factory(buffer);
    }

    private System.IO.Stream CreateOutStream(System.IO.Stream stream)
    {
        return new CompressionStream(Spire.Compression.CompressionLevel.Best, stream);
    }
    public override void Flush()
    {
        output.Flush();
    }
    public override int Read(byte[] buffer, int offset, int count)
    {
        throw new Exception("我的带子里没有信号吗");
    }
    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        throw new Exception("");
    }
    public override void SetLength(long value)
    {
        throw new Exception("");
    }
    public override void Write(byte[] buffer, int offset, int count)
    {
        output.Write(buffer, offset, count);
        // Checksum and count cover the bytes given to Write, not what the output produces from
        // them; the prior checksum is passed back in so the value runs across calls.
        checksum = Crc32.ahkt(buffer, offset, count, checksum);
        bytesWritten += count;
    }
    public override bool CanRead
    {
        get
        {
            return output.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return output.CanSeek;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return output.CanWrite;
        }
    }

    public override long Length
    {
        get
        {
            // Length and Position report the output stream's values, not the count of bytes given
            // to Write; BytesWritten holds that.
            return output.Length;
        }
    }

    public override long Position
    {
        get
        {
            return output.Position;
        }
        set { 
            throw new Exception("");
        }
    }
    public System.IO.Stream Finish()
    {
        // Closing first lets the output push any pending bytes into buffer; the buffer is then
        // returned as it is, without rewinding.
        output.Close();
        return buffer;
    }
    public uint CurrentChecksum()
    {
        return checksum;
    }
    public long BytesWritten()
    {
        return bytesWritten;
    }
}
