/*
 * Wraps another stream and passes each chunk that goes through Read or Write to a MemoryBuffer, so
 * the traffic can be inspected later. GetBufferedLength and Position read the same buffer value,
 * and Read compares that value with an optional maximum length to decide how much more it may
 * pull. Seeking and resizing are refused. Closing the wrapper leaves the inner stream open unless
 * leaveOpen is false.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class RecordingStream : Stream, IDisposable {
    /// <summary>
    /// Sentinel meaning no limit. The public constructors that take a limit reject every negative
    /// value, so callers cannot pass this value in.
    /// </summary>
    private static readonly long UnknownLength = -99;
    private readonly MemoryBuffer recorded;
    private readonly Stream innerStream;
    private readonly long maxLength = -99;
    private bool leaveOpen;

    /// <summary>
    /// Constructors without a flag leave the inner stream open when the wrapper is closed.
    /// </summary>
    public RecordingStream(Stream stream)
        : this(true, UnknownLength, stream) {
    }
    public RecordingStream(Stream stream, bool leaveOpen)
        : this(leaveOpen, UnknownLength, stream) {
    }
    public RecordingStream(Stream stream, long maxLength)
        : this(true, maxLength, stream) {
        // This check runs after the private constructor has stored the value, but the exception
        // still reaches the caller, who gets no instance.
        if (maxLength < 0) {
            throw new ArgumentException(PdfNamedAction.DecodeString("", 18));
        }
    }
    public RecordingStream(Stream stream, long maxLength, bool leaveOpen)
        : this(leaveOpen, maxLength, stream) {
        if (maxLength < 0) {
            throw new ArgumentException(PdfNamedAction.DecodeString("", 18));
        }
    }

    private RecordingStream(bool leaveOpen, long maxLength, Stream stream) {
        innerStream = stream;
        recorded = new MemoryBuffer();
        this.maxLength = maxLength;
        this.leaveOpen = leaveOpen;
    }

    public long GetBufferedLength() {
        return recorded.ᜀ();
    }

    public int GetBufferedCount() {
        return recorded.ᜁ();
    }

    public bool GetLeaveOpen() {
        return leaveOpen;
    }

    public void SetLeaveOpen(bool value) {
        leaveOpen = value;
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
            // With no limit, the inner stream's own Length is reported, and that call may throw
            // for a stream that cannot report one.
            if (maxLength == UnknownLength)
                return innerStream.Length;
            return maxLength;
        }
    }

    public override long Position {
        get {
            // Takes the buffer's value rather than asking the inner stream. The setter throws
            // because the wrapper cannot seek.
            return recorded.ᜀ();
        }
        set {
            throw new NotSupportedException();
        }
    }

    void IDisposable.Dispose() {
        Close();
    }

    public override int Read(byte[] buffer, int offset, int count) {
        int length = count;
        // With a limit, Read returns 0 once the buffer's value reaches it and otherwise trims the
        // request to the gap. For example, limit 100, value 90 and count 32 give a 10-byte read.
        if (maxLength != UnknownLength) {
            if (recorded.ᜀ() >= maxLength) {
                return 0;
            }
            long remaining = maxLength - recorded.ᜀ();
            if (remaining < count) {
                length = (int)remaining;
            }
        }
        int read = innerStream.Read(buffer, offset, length);
        // Only bytes the inner stream actually returned go to the buffer, so a zero read at end of
        // stream adds nothing.
        if (read > 0) {
            recorded.ᜀ(buffer, offset, read);
        }
        return read;
    }

    public override void Write(byte[] buffer, int offset, int count) {
        // The chunk goes to the buffer before the inner write. A zero-length write skips the
        // buffer but is still forwarded.
        if (count > 0) {
            recorded.ᜀ(buffer, offset, count);
        }
        innerStream.Write(buffer, offset, count);
    }

    public override void Flush() {
        innerStream.Flush();
    }

    public override long Seek(long offset, SeekOrigin origin) {
        throw new NotSupportedException();
    }

    public override void SetLength(long value) {
        throw new NotSupportedException();
    }

    public override void Close() {
        // SetLeaveOpen can change this decision at any point up to the close.
        base.Close();
        if (!leaveOpen) {
            innerStream.Close();
        }
    }
}
