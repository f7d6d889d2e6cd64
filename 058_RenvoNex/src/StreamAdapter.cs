/*
 * Adapts a Stream to the positioned reads and writes of CachingStreamBase by setting the inner
 * stream's Position before each call, and closes that stream on dispose unless leaveOpen was
 * passed.
 */
using System.IO;

/// <summary>
/// Exposes a .NET stream through the caching stream base.
/// </summary>
internal class StreamAdapter : CachingStreamBase
{
    #region Members
    protected bool leaveOpen;
    protected Stream innerStream;
    #endregion

    public StreamAdapter(Stream stream, bool leaveOpen)
    {
        this.innerStream = stream;
        this.leaveOpen = leaveOpen;
    }

    #region Method Implementation

    /// <summary>
    /// Disposes the wrapped stream.
    /// </summary>
    protected override void Dispose()
    {
        if (!leaveOpen)
        {
            this.innerStream.Close();
        }
        this.innerStream = null;
        base.Dispose();
    }

    /// <summary>
    /// Seeking first means the inner stream must support Position; the result is what Read returns,
    /// which may be fewer than count bytes, or zero at the end.
    /// </summary>
    internal override int ReadAt(long streamOffset, byte[] buffer, int offset, int count)
    {
        this.innerStream.Position = streamOffset;
        return this.innerStream.Read(buffer, offset, count);
    }

    internal override void SetLength(long length)
    {
        this.innerStream.SetLength(length);
    }

    internal override void WriteAt(long streamOffset, byte[] buffer, int offset, int count)
    {
        this.innerStream.Position = streamOffset;
        this.innerStream.Write(buffer, offset, count);
    }

    internal override long Length
    {
        get { return this.innerStream.Length; }
    }
    #endregion
}
