/*
 * Wraps another stream and forwards every member to it, adding running counts of bytes read and
 * written through the wrapper. Seeking and Position changes leave the counts alone.
 * RollbackBytesWritten takes bytes back off the written count and repeats that on the inner stream
 * when it is itself a SeekableStream, so stacked wrappers stay in step.
 */
using System;
using System.IO;

internal class SeekableStream : Stream {
    private readonly Stream _inner;

    private long _bytesRead;

    private long _bytesWritten;

    public SeekableStream(Stream inner) {
        _inner = inner;
    }

    public long GetBytesWritten() {
        return _bytesWritten;
    }

    public override bool CanRead {
        get {
            return _inner.CanRead;
        }
    }

    public override bool CanSeek {
        get {
            return _inner.CanSeek;
        }
    }

    public override bool CanWrite {
        get {
            return _inner.CanWrite;
        }
    }

    public override long Length {
        get {
            return _inner.Length;
        }
    }

    public override long Position {
        get {
            return _inner.Position;
        }
        set {
            _inner.Seek(value, SeekOrigin.Begin);
        }
    }

    public void RollbackBytesWritten(long count) {
        _bytesWritten -= count;
        if (_bytesWritten < 0L) {
            // The count is already lowered when this throws, and inner wrappers are not adjusted.
            throw new InvalidOperationException();
        }

        SeekableStream inner = _inner as SeekableStream;
        if (inner != null) {
            inner.RollbackBytesWritten(count);
        }
    }

    public override int Read(byte[] buffer, int offset, int count) {
        int read = _inner.Read(buffer, offset, count);
        _bytesRead += read;
        return read;
    }

    public override void Write(byte[] buffer, int offset, int count) {
        _inner.Write(buffer, offset, count);
        // Adds count as requested, since Stream.Write reports no number written.
        _bytesWritten += count;
    }

    public override void Flush() {
        _inner.Flush();
    }

    public override long Seek(long offset, SeekOrigin origin) {
        return _inner.Seek(offset, origin);
    }

    public override void SetLength(long value) {
        _inner.SetLength(value);
    }
}
