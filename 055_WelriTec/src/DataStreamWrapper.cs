/*
 * Forwards every stream operation to a wrapped DataStream, while the base class is given the bytes
 * returned by the source's ReadAll. Length, Position, reads, writes and seeks all act on the
 * source, not on those copied bytes.
 */
using System;
using System.IO;

internal class DataStreamWrapper : DataStream
{
    private DataStream _source;
    public override bool CanRead
    {
        get { return _source.CanRead; }
    }

    public override bool CanSeek
    {
        get { return _source.CanSeek; }
    }

    public override bool CanWrite
    {
        get { return _source.CanWrite; }
    }

    public override long Length
    {
        get { return _source.Length; }
    }

    public override long Position
    {
        get { return _source.Position; }
        set { _source.Position = value; }
    }

    /// <summary>
    /// ReadAll runs in the base initializer before the field is set, so a null source fails here
    /// rather than on later use.
    /// </summary>
    public DataStreamWrapper(DataStream source)
        : base(source.ReadAll())
    {
        _source = source;
    }

    public override void Flush()
    {
        _source.Flush();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return _source.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return _source.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        _source.SetLength(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        _source.Write(buffer, offset, count);
    }

    protected override void Dispose(bool disposing)
    {
        // A null source means Dispose already ran, so repeated calls return early and base
        // disposal happens once.
        if (_source == null)
            return;

        base.Dispose(disposing);

        _source = null;

        GC.SuppressFinalize(this);
    }
}
