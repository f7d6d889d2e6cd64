/// <summary>
/// Adapts a System.IO.Stream to RandomAccessStream: each read and write first moves the inner
/// stream's single position to the requested offset. Length queries and changes go straight to the
/// inner stream.
/// </summary>
internal class StreamWrapper5 : RandomAccessStream {
    protected System.IO.Stream innerStream;
    protected bool leaveOpen;

    public StreamWrapper5(System.IO.Stream stream, bool owner) {
        this.innerStream = stream;
        // The owner flag lands in leaveOpen; when true, ReleaseResources closes the inner stream.
        leaveOpen = owner;
    }

    protected override void ReleaseResources() {
        if (leaveOpen) {
            innerStream.Close();
        }
        innerStream = null;
        base.ReleaseResources();
    }

    internal override int ReadStream(long position, byte[] buffer, int offset, int count) {
        // Seeking first is needed because calls at different positions share one cursor; the inner
        // stream must support seeking.
        innerStream.Position = position;
        return innerStream.Read(buffer, offset, count); 
    }

    internal override void SetStreamLength(long length) {
        innerStream.SetLength(length);   
    }

    internal override void WriteAt(long position, byte[] buffer, int start, int count) {
        innerStream.Position = position;
        innerStream.Write(buffer, start, count);
    }

    internal override long StreamLength {
        get {
            return innerStream.Length;
        }
    }
}
