/*
 * Forwards the abstract Stream members to a wrapped stream, so a subclass overrides only what it
 * changes and inherits pass-through behaviour for the rest. Capability flags, length and position
 * all come from the inner stream, so the wrapper reports exactly what the inner stream supports.
 */
using System.IO;

internal abstract class DelegatingStream : Stream
{
    /// <summary>
    /// Set once by the constructor with no null check, so a null inner stream fails only at the
    /// first forwarded call.
    /// </summary>
    protected Stream InnerStream;
    protected DelegatingStream(Stream innerStream)
    {
        this.InnerStream = innerStream;
    }
    public override void Flush()
    {
        this.InnerStream.Flush();
    }
    public override long Seek(long offset, SeekOrigin origin)
    {
        return this.InnerStream.Seek(offset, origin);
    }
    public override void SetLength(long value)
    {
        this.InnerStream.SetLength(value);
        return;
    }
    public override int Read(byte[] buffer, int offset, int count)
    {
        return this.InnerStream.Read(buffer, offset, count);
    }
    public override void Write(byte[] buffer, int offset, int count)
    {
        this.InnerStream.Write(buffer, offset, count);
        return;
    }
    public override bool CanRead
    {
        get { return this.InnerStream.CanRead; }
    }
    public override bool CanSeek
    {
        get { return this.InnerStream.CanSeek; }
    }
    public override bool CanWrite
    {
        get { return this.InnerStream.CanWrite; }
    }
    public override long Length
    {
        get { return this.InnerStream.Length; }
    }
    public override long Position
    {
        get
        {
            return this.InnerStream.Position;
        }
        set { this.InnerStream.Position = value; }
    }
}
