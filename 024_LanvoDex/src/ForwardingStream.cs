/*
 * Wraps another Stream and passes every read, write, seek, flush, length and position call, and
 * each capability flag, straight to it, so a subclass overrides only the members whose behavior it
 * changes.
 */
using System.IO;

internal abstract class ForwardingStream : Stream {
    /// <summary>
    /// Set once by the constructor; every member uses it without a null check, so a null stream
    /// passed in fails on first use rather than at construction.
    /// </summary>
    protected Stream innerStream;

    protected ForwardingStream(Stream stream1) {
        this.innerStream = stream1;
    }

    public override void Flush() {
        innerStream.Flush();
    }

    public override int Read(byte[] buf, int offset, int count) {
        return innerStream.Read(buf, offset, count);
    }

    public override long Seek(long offset, SeekOrigin seekOrigin) {
        return innerStream.Seek(offset, seekOrigin);
    }

    public override void SetLength(long l) {
        innerStream.SetLength(l);
    }

    public override void Write(byte[] buf, int offset, int count) {
        innerStream.Write(buf, offset, count);
    }

    public override bool CanRead {
        get {
            return innerStream.CanRead;
        }
    }

    public override bool CanSeek {
        get {
            return innerStream.CanSeek;
        }
    }

    public override bool CanWrite {
        get {
            return innerStream.CanWrite;
        }
    }

    public override long Length {
        get {
            return innerStream.Length;
        }
    }

    public override long Position {
        get {
            return innerStream.Position;
        }
        set {
            innerStream.Position = value;
        }
    }
}
