/*
 * Provides a read-only, seekable stream over a reference-counted shared byte source. Each instance
 * keeps its own read position. Clones share the source but read independently, and each Close
 * drops one reference.
 */
using System;
using System.IO;

internal sealed class SourceStream : MessageWriter3, ICloneable {
    /// <summary>
    /// Read offset of this instance only, separate from other clones and from the wrapped stream.
    /// </summary>
    private long position;
    private SharedSource source;

    private SourceStream(SourceStream other) {
        // The reference is taken before sharing, so closing either the clone or the original
        // leaves the source usable for the other.
        other.source.AddRef();
        this.source = other.source;
        this.position = other.position;
    }

    public SourceStream(global::System.IO.Stream stream, bool ownsStream) {
        this.source = new StreamByteSource(stream, ownsStream);
        // Reading starts where the wrapped stream currently sits, not at zero.
        this.position = stream.Position;
    }

    public object Clone() {
        return new SourceStream(this);
    }

    public override void Close() {
        if (this.source != null) {
            // Drops only this instance's reference; nulling the field makes CanRead and CanSeek
            // report false afterwards.
            this.source.Release();
            this.source = null;
        }
        base.Close();
    }

    protected override void Dispose(bool disposing) {
        base.Dispose(disposing);
    }

    public override void Flush() {
        throw new NotSupportedException();
    }

    public override int Read(byte[] buffer, int offset, int count) {
        // The source reads at this instance's offset, and the position moves by the count actually
        // returned, so a short or zero read moves it only that far.
        int read = this.source.Read(this.position, buffer, offset, count);
        this.position += read;
        return read;
    }

    public override long Seek(long offset, global::System.IO.SeekOrigin origin) {
        switch (origin) {
            case SeekOrigin.Begin:
                break;
            case SeekOrigin.Current:
                offset += this.position;
                break;
            case SeekOrigin.End:
                // End is relative to the source length: with a length of 100, an offset of -10
                // lands at 90.
                offset += this.Length;
                break;
            default:
                throw new ArgumentException("origin");
        }

        // Only negative targets are rejected; seeking past the end is allowed.
        if (0L > offset) {
            throw new ArgumentOutOfRangeException("offset");
        }
        this.position = offset;
        return this.position;
    }

    public override void SetLength(long value) {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count) {
        throw new NotSupportedException();
    }

    public override bool CanRead {
        get {
            return this.source != null;
        }
    }

    public override bool CanSeek {
        get {
            return this.source != null;
        }
    }

    public override bool CanWrite {
        get {
            return false;
        }
    }

    public override long Length {
        get {
            return this.source.GetLength();
        }
    }

    public override long Position {
        get {
            return this.position;
        }
        set {
            // Same rule as Seek: any non-negative position, including one past the end, is
            // accepted.
            if (value < 0L) {
                throw new ArgumentOutOfRangeException("value");
            }
            this.position = value;
        }
    }
}
