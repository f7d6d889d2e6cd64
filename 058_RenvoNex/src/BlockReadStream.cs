/// <summary>
/// Wraps a readable stream so its first bytes can be scanned before any caller reads them. The
/// constructor fills a RtfTokenizer window with one read from the inner stream and scans its tokens
/// to pick the RetryPolicy2 that State returns. Read hands out those buffered bytes first and then
/// passes requests straight to the inner stream. Seeking, writing, flushing, Length and Position
/// all throw NotSupportedException.
/// </summary>
internal class BlockReadStream : System.IO.Stream {
    #region Fields
    internal System.IO.Stream InnerStream;
    internal RtfTokenizer Window;
    /// <summary>
    /// Count of window bytes already given to callers, and the index of the next byte to copy from
    /// Window.Buffer().
    /// </summary>
    internal int BytesRead;
    /// <summary>
    /// Keeps its default unless the constructor's scan picks 1 or 2.
    /// </summary>
    private RetryPolicy2 policy;
    #endregion
    #region Constructor
    internal BlockReadStream(System.IO.Stream stream, int size) {
        InnerStream = stream;
        Window = new RtfTokenizer(size);
        int offset;
        // The window is filled by this single read only, so it holds at most what that call
        // returned; count == 0 tells the tokenizer the input has ended.
        int count = Window.CompactBuffer(false, out offset);
        count = InnerStream.Read(Window.Buffer(), offset, count);
        Window.ExtendBuffer(count, count == 0);
        int hits = 0;
        // Zero codes are skipped. A first 8192 is skipped and a second ends the scan, and any code
        // other than 8192 or 20480 ends it. Both codes share hits, so the scan ends by the twelfth
        // counted code. For a 20480, status 291 picks policy 2 only if OutputCount is at least 1,
        // and status 328 picks policy 1; either status ends the scan.
        while (Window.ReadNext()) {
            ushort code = Window.OutputOffset();
            if (code == 0) {
                continue;
            }
            if (code == 8192) {
                if (hits++ == 0) {
                    continue;
                }
                return;
            }
            if (code != 20480 || hits++ > 10) {
                return;
            }
            if (Window.CurrentStatus() == 291) {
                if (Window.OutputCount() >= 1) {
                    policy = (RetryPolicy2)2;
                }
                return;
            }
            if (Window.CurrentStatus() == 328) {
                policy = (RetryPolicy2)1;
                return;
            }
        }
    }
    #endregion
    #region Methods and constructors
    public override void Close() {
        if (InnerStream != null) {
            InnerStream.Close();
        }
        InnerStream = null;
        Window = null;
    }
    protected override void Dispose(bool disposing) {
        base.Dispose(disposing);
    }
    public override void Flush() {
        throw new System.NotSupportedException();
    }
    public override int Read(byte[] buffer, int offset, int count) {
        int total = 0;
        if (BytesRead == int.MaxValue) {
            return total;
        }
        // With 100 bytes in the window, BytesRead 40 and count 100, this copies 60 bytes, and the
        // other 40 are asked of InnerStream in the same call.
        if (Window != null && BytesRead < Window.DataLength()) {
            int copied = System.Math.Min(Window.DataLength() - BytesRead, count);
            System.Buffer.BlockCopy(Window.Buffer(), BytesRead, buffer, offset, copied);
            BytesRead += copied;
            count -= copied;
            offset += copied;
            total += copied;
            // Once every buffered byte is served, the window is released and later calls go only
            // to InnerStream.
            if (BytesRead == Window.DataLength()) {
                Window = null;
            }
        }
        if (count == 0) {
            return total;
        }
        total += InnerStream.Read(buffer, offset, count);
        return total;
    }
    public override long Seek(long offset, System.IO.SeekOrigin origin) {
        throw new System.NotSupportedException();
    }
    public override void SetLength(long value) {
        throw new System.NotSupportedException();
    }
    public override void Write(byte[] buffer, int offset, int count) {
        throw new System.NotSupportedException();
    }
    #endregion
    #region Properties
    public override bool CanRead {
        get {
            return true;
        }
    }
    public override bool CanSeek {
        get {
            return false;
        }
    }
    public override bool CanWrite {
        get {
            return false;
        }
    }
    internal RetryPolicy2 State() {
        return policy;
    }
    public override long Length {
        get {
            throw new System.NotSupportedException();
        }
    }
    public override long Position {
        get {
            throw new System.NotSupportedException();
        }
        set {
            throw new System.NotSupportedException();
        }
    }
    #endregion
}
