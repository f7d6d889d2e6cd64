/// <summary>
/// Forwards read, write, seek, close and length requests to a System.IO.Stream passed as a plain
/// object, so callers can hold any handle type. Each method casts its argument with as and, when it
/// is not a Stream, throws ArgumentException whose text comes from PdfNamedAction.b with a
/// per-method message id; otherwise it returns the stream's own result. Seek is the exception: an
/// offset of -1 returns -1 at once, without casting or touching the source, so even a non-stream
/// passes. All members are virtual, letting subclasses substitute other handle types.
/// </summary>
internal class StreamHandler {
    public virtual int Read(object source, byte[] buffer, int offset, int count) {
        const int messageId = 17;
        System.IO.Stream stream;
        stream = source as System.IO.Stream;
        if (stream == null)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        return stream.Read(buffer, offset, count);
    }

    public virtual void Write(object target, byte[] buffer, int offset, int count) {
        const int messageId = 19;
        System.IO.Stream stream;
        stream = target as System.IO.Stream;
        if (stream == null)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        stream.Write(buffer, offset, count);
    }

    public virtual long Seek(object source, long offset, System.IO.SeekOrigin origin) {
        const int messageId = 9;

        if (offset != -1) {
            System.IO.Stream stream;
            stream = source as System.IO.Stream;
            if (stream == null)
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
            return stream.Seek(offset, origin);
        }

        return -1;
    }

    public virtual void Close(object source) {
        const int messageId = 7;
        System.IO.Stream stream;
        stream = source as System.IO.Stream;
        if (stream == null)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        stream.Close();
    }

    public virtual long GetLength(object source) {
        const int messageId = 17;
        System.IO.Stream stream;
        stream = source as System.IO.Stream;
        if (stream == null)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        return stream.Length;
    }
}
