using System;
using System.IO;
using System.Threading;

internal class NotifyOnCloseStream : StreamWrapper
{
    private EventHandler onStreamDisposed;
    private int m_isDisposed;

    internal NotifyOnCloseStream(Stream stream, EventHandler OnStreamDisposed)
        : base(stream)
    {
        onStreamDisposed = OnStreamDisposed;
    }

    /// <summary>
    /// Notifies the handler the first time the stream is closed.
    /// </summary>
    public override void Close()
    {
        // Interlocked makes only the first Close, across threads, raise the event. Note that the
        // wrapped stream is not closed here.
        if (Interlocked.Increment(ref m_isDisposed) != 1)
            return;

        if (onStreamDisposed != null)
            onStreamDisposed(this, new EventArgs());
    }
}
