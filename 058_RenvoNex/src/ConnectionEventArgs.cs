/*
 * Carries a connection state, a duration and a retry count for an event; all three are fixed at
 * construction and only read afterwards.
 */
using System;
using RenvoNex.Implementation.Common;

internal class ConnectionEventArgs : EventArgs
{
    int retryCount;
    long duration;
    ConnectionState state;

    internal ConnectionEventArgs(ConnectionState state, long duration, int retryCount)
    {
        this.state = state;
        this.duration = duration;
        this.retryCount = retryCount;
    }

    /// <summary>
    /// Gets the retry count.
    /// </summary>
    public long RetryCount {
        // Stored as an int, but exposed widened to long.
        get { return retryCount; }
    }

    /// <summary>
    /// Gets the duration.
    /// </summary>
    public long Duration {
        get { return duration; }
    }

    internal ConnectionState State {
        get { return state; }
    }
}
