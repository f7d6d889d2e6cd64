/*
 * A Stream wrapper around a network connection that also tracks pooling state: whether it is still
 * connecting, who owns it through a weak reference, a count that guards owner transfers, and a
 * sticky idle-expiry flag. Connecting goes through ConnectTo and ConnectCore, which ask the
 * connection group reached through the CacheEntry for a socket, either synchronously or with a
 * stored completion callback that CompleteConnect later invokes. Ownership moves by DetachOwner
 * followed by AttachOwner, both under lock(this). Stream members forward to innerStream, and the
 * close paths shut both that stream and any in-progress sockets.
 */
using System;
using System.IO;
using System.Runtime;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Security.Permissions;
internal class Channel2 : System.IO.Stream {
    /// <summary>
    /// isExpired only ever goes from false to true: UpdateExpired ORs it, and UpdateIdleExpiry and
    /// Invalidate can only set it.
    /// </summary>
    private bool useIdleTimeout, isExpired;
    private TimeSpan idleTimeout;
    private System.DateTime createdAt;
    private CacheEntry connectionPoint;
    private WeakReference ownerReference;    // Allow this to be cached while still allowing the owner to be garbage collected.
    /// <summary>
    /// Starts at -1 for owner-built channels and 0 for entry-built ones; DetachOwner must raise it
    /// to exactly 1, and AttachOwner must bring it back to 0 or -1 respectively.
    /// </summary>
    private int ownerCount;
    private bool isPending;
    private IPAddress remoteAddress;
    private Stream innerStream;
    /// <summary>
    /// In-progress connection sockets, filled by reference through the connection group and cleared
    /// once a connect finishes.
    /// </summary>
    private Socket ipv4Socket, ipv6Socket;
    private bool isNewlyConnected;
    private StateChangedHandler2 completionCallback;
    /// <summary>
    /// No connection point is set here, which is why ownerCount starts at -1, the value AttachOwner
    /// expects when GetConnectionPoint is null.
    /// </summary>
    internal Channel2(object owner) {
        ownerReference = new WeakReference(owner);
        ownerCount = -1;
        isPending = true;
        innerStream = null;
        createdAt = System.DateTime.UtcNow;
    }
    /// <summary>
    /// ownerReference stays null, so SetOwner does nothing until AttachOwner creates the weak
    /// reference.
    /// </summary>
    internal Channel2(CacheEntry entry, TimeSpan timeout, bool useTimeout) {
        connectionPoint = entry;
        idleTimeout = timeout;
        useIdleTimeout = useTimeout;
        isPending = true;
        innerStream = null;
        createdAt = System.DateTime.UtcNow;
    }
    /// <summary>
    /// Reports true once after each successful connect, because reading it also clears the flag.
    /// </summary>
    internal bool ConsumeConnectingFlag() {
        if (isNewlyConnected) {
            isNewlyConnected = false;
            return true;
        }
        return false;
    }
    internal IPAddress GetRemoteAddress() {
        return remoteAddress;
    }
    internal bool IsPending() {
        return isPending;
    }
    /// <summary>
    /// A pending channel counts as collected, and an expired one never does, even when its owner is
    /// gone.
    /// </summary>
    internal bool IsOwnerCollected() {
        if (isPending)
            return true;
        WeakReference context = ownerReference;
        if (isExpired)
            return false;
        return (context == null || !context.IsAlive);
    }
    /// <summary>
    /// Passing false marks the channel expired; passing true leaves the current state unchanged.
    /// </summary>
    internal void UpdateExpired(bool value) {
        isExpired |= !value;
    }
    /// <summary>
    /// Returns false while detached (ownerCount 1), otherwise true when there is no owner or its
    /// target was collected.
    /// </summary>
    internal bool IsReleasable() {
        WeakReference context = ownerReference;
        if (ownerCount > 0)
            return false;
        return (context == null || !context.IsAlive);
    }
    internal object GetOwner() {
        WeakReference context = ownerReference;
        return (context == null || !context.IsAlive) ? null : context.Target;
    }
    internal void SetOwner(object value) {
        lock (this) {
            if (null != ownerReference) {
                ownerReference.Target = value;
            }
        }
    }
    internal CacheEntry GetConnectionPoint() { return connectionPoint; }
    internal virtual CacheRequest GetConnectionGroup() {
        return GetConnectionPoint().ary();
    }
    internal bool ConnectTo(object state, StateChangedHandler2 callback) {
        // The connect is asynchronous exactly when a callback is supplied, and it has no timeout.
        return ConnectCore(state, (callback != null), System.Threading.Timeout.Infinite, callback);
    }
    protected bool ConnectCore(object state, bool isAsync, int timeout, StateChangedHandler2 callback) {
        try {
            // Only a pending channel connects; an already-connected one reports success and, for
            // async callers, runs the callback at once with itself as the result.
            if (isPending) {
                IPAddress ipAddress = null;
                completionCallback = callback;
                // A null socket makes this return false while isPending stays true.
                Socket socket = GetConnectionGroup().vcj(this, state, isAsync, out ipAddress, ref ipv4Socket, ref ipv6Socket, timeout);
                if (null != socket) {
                    // The using block disposes the previous inner stream only after the new
                    // NetworkStream, which owns the socket, has replaced it.
                    using (Stream oldStream = innerStream) {
                        innerStream = new NetworkStream(socket, FileAccess.ReadWrite, true);
                    }
                    remoteAddress = ipAddress;
                    isPending = false;
                    isNewlyConnected = true;
                    // After this point, closing goes through innerStream only.
                    ipv4Socket = null;
                    ipv6Socket = null;
                    return true;
                }
                return false;
            }
            if (isAsync && callback != null) {
                callback((object)state, this);
            }
            return true;
        }
        catch {
            // Any failure ends the pending state, so a later ConnectCore call returns true without
            // connecting again.
            isPending = false;
            throw;
        }
    }
    internal void ClearCompletion() {
        if (!isExpired && useIdleTimeout)
            UpdateIdleExpiry();
        completionCallback = null;
    }
    /// <summary>
    /// The callback receives this channel on success, or the supplied error or a non-fatal
    /// stream-creation exception.
    /// </summary>
    internal virtual void CompleteConnect(object state, Exception error, Socket socket, IPAddress address) {
        object result = null;
        if (null == error) {
            try {
                using (Stream oldStream = innerStream) {
                    innerStream = new NetworkStream(socket, FileAccess.ReadWrite, true);
                }
                result = this;
            }
            catch (Exception e) {
                // Fatal exceptions propagate before the callback runs and before the socket fields
                // are cleared.
                if (NetworkHelper.IsFatalException(e))
                    throw;
                result = e;
            }
            catch {
                throw;
            }
            remoteAddress = address;
            isPending = false;
            isNewlyConnected = true;
        }
        else {
            isPending = false;
            result = error;
        }
        if (completionCallback != null) {
            completionCallback((object)state, result);
        }
        ipv4Socket = null;
        ipv6Socket = null;
    }
    /// <summary>
    /// Age is measured from createdAt. Example: with a timeout of 100 s and an age of 150 s,
    /// Compare returns 1, so the channel is marked expired; with TimeSpan.MaxValue, it never
    /// expires.
    /// </summary>
    protected void UpdateIdleExpiry() {
        if (!isExpired) {
            DateTime now = DateTime.UtcNow;
            TimeSpan difference = now.Subtract(createdAt);
            isExpired = 0 < TimeSpan.Compare(difference, idleTimeout);
        }
    }
    /// <summary>
    /// Takes the group's read timeout in milliseconds; Infinite (-1) turns idle expiry off, and
    /// 5000 becomes a 5-second idle timeout.
    /// </summary>
    internal void ApplyTimeoutSetting() {
        TimeSpan newTimeSpan;
        int readTimeout = GetConnectionGroup().vcp();
        if (readTimeout == System.Threading.Timeout.Infinite) {
            newTimeSpan = TimeSpan.MaxValue;
            useIdleTimeout = false;
        }
        else {
            newTimeSpan = new TimeSpan(0, 0, 0, 0, readTimeout);
            useIdleTimeout = true;
        }
        if (idleTimeout != newTimeSpan) {
            idleTimeout = newTimeSpan;
        }
    }
    /// <summary>
    /// The owner is dropped and the channel marked expired before an immediate close, so
    /// IsOwnerCollected then returns false.
    /// </summary>
    internal void Invalidate() {
        ownerReference = null;
        isExpired = true;
        CloseWithTimeout(0);
    }
    /// <summary>
    /// The caller must name the current owner (or null when none is set), and ownerCount must go
    /// from 0 to 1. The WeakReference object is kept with a null target so that AttachOwner can
    /// reuse it.
    /// </summary>
    internal void DetachOwner(object expectedOwner) {
        lock (this) {
            if (null == expectedOwner) {
                if (ownerReference != null && ownerReference.Target != null)
                    throw new InvalidStateError();
            }
            else {
                if (ownerReference == null || ownerReference.Target != expectedOwner)
                    throw new InvalidStateError();
            }
            ownerCount++;
            if (1 != ownerCount)
                throw new InvalidStateError();
            if (ownerReference != null)
                ownerReference.Target = null;
        }
    }
    /// <summary>
    /// The owner slot must be empty. After the decrement, ownerCount must be 0 when a connection
    /// point exists (entry-built, 1 to 0), or -1 without one.
    /// </summary>
    internal void AttachOwner(object newOwner) {
        lock (this) {
            if (ownerReference == null) {
                ownerReference = new WeakReference(newOwner);
            }
            else {
                if (ownerReference.Target != null)
                    throw new InvalidStateError();
                ownerReference.Target = newOwner;
            }
            --ownerCount;
            if (GetConnectionPoint() != null) {
                if (ownerCount != 0)
                    throw new InvalidStateError();
            }
            else {
                if (-1 != ownerCount)
                    throw new InvalidStateError();
            }
        }
    }
    internal Stream GetInnerStream() { return innerStream; }
    /// <summary>
    /// Unlike the connect paths, this replaces innerStream without disposing the previous one.
    /// </summary>
    internal void SetInnerStream(Stream value) { isPending = false; innerStream = value; }
    // Stream APIs we want to expose directly...
    public override bool CanRead { get { return innerStream.CanRead; } }
    public override bool CanSeek { get { return innerStream.CanSeek; } }
    public override bool CanWrite { get { return innerStream.CanWrite; } }
    public override bool CanTimeout { get { return innerStream.CanTimeout; } }
    public override int ReadTimeout { get { return innerStream.ReadTimeout; } set { innerStream.ReadTimeout = value; } }
    public override int WriteTimeout { get { return innerStream.WriteTimeout; } set { innerStream.WriteTimeout = value; } }
    public override long Length { get { return innerStream.Length; } }
    public override long Position { get { return innerStream.Position; } set { innerStream.Position = value; } }
    public override long Seek(long offset, SeekOrigin origin) {
        return innerStream.Seek(offset, origin);
    }
    public override int Read(Byte[] buffer, int offset, int count) {
        return innerStream.Read(buffer, offset, count);
    }
    public override void Write(Byte[] buffer, int offset, int count) {
        innerStream.Write(buffer, offset, count);
    }
    // We need to make sure we close the underlying network stream on a Dispose.
    protected override void Dispose(bool disposing) {
        try {
            // Close all the sockets to the underlying stream.
            if (disposing) {
                // Sockets are closed only on an explicit Dispose, not from a finalizer.
                CloseSockets();
            }
        }
        finally {
            base.Dispose(disposing);
        }
    }
    // Close the actual sockets to the underlying network stream. 
    internal void CloseSockets() {
        // Closes the inner stream first and then any in-progress sockets; any close error is
        // discarded.
        try {
            Socket tmpGlobalSocket = ipv4Socket;
            Socket tmpIPv6Socket = ipv6Socket;
            if (innerStream != null)
                innerStream.Close();
            if (tmpGlobalSocket != null)
                tmpGlobalSocket.Close();
            if (tmpIPv6Socket != null)
                tmpIPv6Socket.Close();
        }
        catch {  // Eat the exception on actual close, we have no use for it anyway.
        }
    }
    /// <summary>
    /// For a NetworkStream, Close(timeout) waits up to that many milliseconds to send pending data;
    /// Invalidate passes 0 for an immediate close.
    /// </summary>
    public void CloseWithTimeout(int timeout) {
        try {
            Socket tmpGlobalSocket = ipv4Socket;
            Socket tmpIPv6Socket = ipv6Socket;
            NetworkStream networkStream = innerStream as NetworkStream;
            if (networkStream != null)
                networkStream.Close(timeout);
            else if (innerStream != null)
                innerStream.Close();
            if (tmpGlobalSocket != null)
                tmpGlobalSocket.Close(timeout);
            if (tmpIPv6Socket != null)
                tmpIPv6Socket.Close(timeout);
        }
        catch {  // Eat the exception on actual close, we have no use for it anyway.
        }
    }
    [HostProtection(SecurityAction.LinkDemand, ExternalThreading = true)]
    public override IAsyncResult BeginRead(Byte[] buffer, int offset, int count
        , AsyncCallback callback, Object state) {
        return innerStream.BeginRead(buffer, offset, count, callback, state);
    }
    public override int EndRead(IAsyncResult asyncResult) {
        return innerStream.EndRead(asyncResult);
    }
    public override IAsyncResult BeginWrite(Byte[] buffer, int offset, int count
        , AsyncCallback callback, Object state) {
        return innerStream.BeginWrite(buffer, offset, count, callback, state);
    }
    public override void EndWrite(IAsyncResult asyncResult) {
        innerStream.EndWrite(asyncResult);
    }
    public override void Flush() {
        innerStream.Flush();
    }
    public override void SetLength(long value) {
        innerStream.SetLength(value);
    }
}
