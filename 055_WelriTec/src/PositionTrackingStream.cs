/*
 * A stream that keeps its own position counter and sends each read and write either through the
 * stream returned by ᜊ() or, when that is null, straight to ᜅ() at the tracked position. A write
 * that grows ᜊ() past 32768 bytes passes its contents to ᜅ().ᜂ and clears it, so later calls take
 * the direct path.
 */
using System.IO;

internal class PositionTrackingStream : TrackedStreamBase, IPositionTracker {
    private const int BufferThreshold = 32768;

    private long position;

    public PositionTrackingStream(StreamHost host, sprἝ context) : 
            base(host, context) {
    }

    public override void ᜃ() {
        if (ᜈ().ᜌ() < BufferThreshold) {
            base.ᜃ();
        }

        position = 0L;
    }

    public override int Read(byte[] buffer, int offset, int count) {
        int num;
        if (ᜊ() != null) {
            num = base.Read(buffer, offset, count);
        }
        else {
            // At offset 0 the caller's array is filled directly; otherwise a temporary array of
            // count bytes is filled and then copied in at offset, because this ᜅ().ᜀ call takes no
            // offset.
            byte[] chunk = (offset == 0) ? buffer : new byte[count];
            num = ᜅ().ᜀ(ᜈ(), position, chunk, count);
            if (chunk != buffer && num > 0) {
                System.Buffer.BlockCopy(chunk, 0, buffer, offset, num);
            }
        }

        position += num;
        return num;
    }

    public override void Write(byte[] buffer, int offset, int count) {
        if (ᜊ() != null) {
            base.Write(buffer, offset, count);
            // After this swap, ᜊ() is null, so every later call takes the direct branch.
            if (ᜊ().Length > BufferThreshold) {
                ᜅ().ᜂ(ᜈ(), ᜊ());
                ᜀ(null as Stream);
            }
        }
        else {
            ᜅ().ᜀ(ᜈ(), position, buffer, offset, count);
        }

        position += count;
    }

    public override long Seek(long offset, SeekOrigin origin) {
        if (ᜊ() != null) {
            ᜊ().Seek(offset, origin);
        }

        switch (origin) {
            case SeekOrigin.Begin:
                position = offset;
                break;
            case SeekOrigin.Current:
                position += offset;
                break;
            case SeekOrigin.End:
                // End is measured from ᜈ().ᜌ(), even while ᜊ() is non-null.
                position = ᜈ().ᜌ() + offset;
                break;
        }

        return position;
    }

    public override void SetLength(long value) {
        if (ᜊ() != null) {
            base.SetLength(value);
        }

        ᜈ().ᜀ((uint)value);
    }

    public override long Length => (ᜊ() != null) ? ᜊ().Length : ᜈ().ᜌ();

    public override long Position {
        get {
            return position;
        }
        set {
            position = value;
            if (ᜊ() != null) {
                ᜊ().Position = value;
            }
        }
    }

    public override void Flush() {
        if (ᜊ() != null) {
            base.Flush();
        }
    }
}
