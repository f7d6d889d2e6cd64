/*
 * Wraps an inner stream, and every Stream member forwards to it. ConnectCore asks the endpoint's
 * vdd for a socket and wraps it in a NetworkStream. When the connection finishes later,
 * CompleteConnection does the same wrapping and then calls the callback that ConnectCore stored.
 * An owner is held through a weak reference. AttachOwner and TrackOwner check it under a lock
 * while moving pooledCount between its resting value and 1. Idle state is a one-way flag that is
 * set by age since construction, by Detach, or by UpdateIdleState(false).
 */
using System;
using System.IO;
using System.Net;
internal class Connection : System.IO.Stream {
	bool idleTimeoutEnabled;
	System.TimeSpan idleTimeout;
	DateTime createdAt;
	bool idleFlag;
	CacheItem cacheItem;
	/// <summary>
	/// Weak, so this reference does not keep the owning object alive; Detach sets it to null.
	/// </summary>
	System.WeakReference owner;
	/// <summary>
	/// Starts at -1 when built with an owner and at 0 when built from a CacheItem. AttachOwner
	/// raises it to 1 and TrackOwner lowers it back, throwing spr8047 if any other value results.
	/// </summary>
	int pooledCount;
	bool unconnected;
	System.Net.IPAddress remoteAddress;
	System.IO.Stream innerStream;
	/// <summary>
	/// Sockets passed by reference into vdd during a connect. CloseSockets can close them while the
	/// connect is still in flight, and they are cleared once it finishes.
	/// </summary>
	System.Net.Sockets.Socket abortSocket;
	System.Net.Sockets.Socket abortSocket6;
	/// <summary>
	/// Set on each successful connect; TakePendingFlag returns it once and clears it.
	/// </summary>
	bool pendingFlag;
	NotifyHandler connectCallback;
	internal Connection(object owningObject) {
		this.owner = new System.WeakReference(owningObject);
		this.pooledCount = -1;
		this.unconnected = true;
		this.innerStream = null;
		this.createdAt = DateTime.UtcNow;
	}
	internal Connection(CacheItem cacheItem, System.TimeSpan idleTimeout, bool idleTimeoutEnabled) {
		this.cacheItem = cacheItem;
		this.idleTimeout = idleTimeout;
		this.idleTimeoutEnabled = idleTimeoutEnabled;
		this.unconnected = true;
		this.innerStream = null;
		this.createdAt = DateTime.UtcNow;
	}
	internal bool TakePendingFlag() {
		if (this.pendingFlag) {
			this.pendingFlag = false;
			return true;
		}
		return false;
	}
	internal System.Net.IPAddress RemoteAddress() {
		return this.remoteAddress;
	}
	internal bool IsUnconnected() {
		return this.unconnected;
	}
	/// <summary>
	/// Returns true while unconnected. Otherwise a set idle flag forces false, and only then does a
	/// missing or dead owner give true.
	/// </summary>
	internal bool IsOwnerCollected() {
		if (this.unconnected) {
			return true;
		}
		System.WeakReference reference = this.owner;
		if (this.idleFlag) {
			return false;
		}
		if (reference == null) {
			return true;
		}
		return !reference.IsAlive;
	}
	internal void UpdateIdleState(bool value) {
		// Logical OR, so passing true never clears the flag and passing false sets it for good.
		this.idleFlag |= !value;
	}
	/// <summary>
	/// A count above zero means AttachOwner is in effect, so the result is false. Otherwise the
	/// result is true when the owner is missing or collected.
	/// </summary>
	internal bool HasActiveReferences() {
		System.WeakReference reference = this.owner;
		if (0 < this.pooledCount) {
			return false;
		}
		if (reference == null) {
			return true;
		}
		return !reference.IsAlive;
	}
	internal object GetOwner() {
		System.WeakReference reference = this.owner;
		if (reference == null) {
			return null;
		}
		if (!reference.IsAlive) {
			return null;
		}
		return reference.Target;
	}
	internal void SetOwner(object owningObject) {
		lock (this) {
			if (this.owner != null) {
				this.owner.Target = owningObject;
			}
		}
	}
	internal CacheItem PoolSettings() {
		return this.cacheItem;
	}
	internal virtual ServerEndpoint GetConnectionFactory() {
		return PoolSettings().ass();
	}
	internal bool ConnectWithCallback(object state, NotifyHandler callback) {
		return ConnectCore(state, callback != null, -1, callback);
	}
	/// <summary>
	/// Connects only while unconnected. A null socket from vdd returns false, leaving the state
	/// unchanged. On an already-connected instance, an async call invokes the callback at once with
	/// this instance.
	/// </summary>
	protected bool ConnectCore(object state, bool async, int timeout, NotifyHandler callback) {
		bool result;
		try {
			if (this.unconnected) {
				System.Net.IPAddress address = null;
				this.connectCallback = callback;
				System.Net.Sockets.Socket socket = GetConnectionFactory().vdd(this, state, async, out address, ref this.abortSocket, ref this.abortSocket6, timeout);
				if (socket == null) {
					result = false;
				}
				else {
					// The old stream is disposed only after the new one is stored. The true flag
					// makes the NetworkStream own the socket, so closing the stream also closes
					// the socket.
					using (System.IO.Stream previous = this.innerStream) {
						this.innerStream = new System.Net.Sockets.NetworkStream(socket, FileAccess.ReadWrite, true);
					}
					this.remoteAddress = address;
					this.unconnected = false;
					this.pendingFlag = true;
					this.abortSocket = null;
					this.abortSocket6 = null;
					result = true;
				}
			}
			else {
				if (async && callback != null) {
					callback(state, this);
				}
				result = true;
			}
		}
		catch {
			// Any exception clears the unconnected flag before it is rethrown. After that,
			// IsOwnerCollected and ConnectCore no longer treat the instance as unconnected.
			this.unconnected = false;
			throw;
		}
		return result;
	}
	internal void ResetState() {
		this.connectCallback = null;
		if (!this.idleFlag && this.idleTimeoutEnabled) {
			RefreshIdleFlag();
		}
	}
	/// <summary>
	/// The callback receives the error on failure, or this instance on success. If building the
	/// NetworkStream throws, the callback receives that exception instead, unless
	/// HostAddressCache.IsFatal says to rethrow it. Address, connected state and the pending flag
	/// are set on the non-error path even when the stream creation failed.
	/// </summary>
	internal virtual void CompleteConnection(object state, System.Exception error, System.Net.Sockets.Socket socket, System.Net.IPAddress address) {
		object result = null;
		if (error != null) {
			this.unconnected = false;
			result = error;
		}
		else {
			try {
				using (System.IO.Stream previous = this.innerStream) {
					this.innerStream = new System.Net.Sockets.NetworkStream(socket, FileAccess.ReadWrite, true);
				}
				result = this;
			}
			catch (System.Exception ex) {
				if (HostAddressCache.IsFatal(ex)) {
					throw;
				}
				result = ex;
			}
			this.remoteAddress = address;
			this.unconnected = false;
			this.pendingFlag = true;
		}
		// This is the callback ConnectCore stored. ResetState sets it to null, after which no
		// notification happens.
		if (this.connectCallback != null) {
			this.connectCallback(state, result);
		}
		this.abortSocket = null;
		this.abortSocket6 = null;
	}
	/// <summary>
	/// Once the flag is set it is never recomputed. Age is measured from construction, not from
	/// last use.
	/// </summary>
	protected void RefreshIdleFlag() {
		bool active = !this.idleFlag;
		if (active) {
			System.DateTime now = DateTime.UtcNow;
			System.TimeSpan elapsed = now.Subtract(this.createdAt);
			// The flag is set once elapsed time exceeds the timeout. With a 30 s timeout and 10
			// s since creation, Compare returns -1, so the flag stays false.
			this.idleFlag = 0 < System.TimeSpan.Compare(elapsed, this.idleTimeout);
		}
	}
	/// <summary>
	/// vdj gives a value in milliseconds, so 5000 becomes a 5-second timeout and enables checking.
	/// A value of -1 disables checking and stores TimeSpan.MaxValue.
	/// </summary>
	internal void ApplyIdleTimeout() {
		System.TimeSpan value;
		int timeout = GetConnectionFactory().vdj();
		if (timeout != -1) {
			value = new System.TimeSpan(0, 0, 0, 0, timeout);
			this.idleTimeoutEnabled = true;
		}
		else {
			value = System.TimeSpan.MaxValue;
			this.idleTimeoutEnabled = false;
		}
		if (value != this.idleTimeout) {
			this.idleTimeout = value;
		}
	}
	/// <summary>
	/// Drops the owner and marks the connection idle. It then closes the stream and sockets with a
	/// zero timeout.
	/// </summary>
	internal void Detach() {
		this.owner = null;
		this.idleFlag = true;
		CloseSocketsWithTimeout(0);
	}
	/// <summary>
	/// A null argument requires that no live target exists; otherwise the target must be that exact
	/// object. The count must become exactly 1, so it must have been 0. The weak target is then
	/// cleared while attached.
	/// </summary>
	internal void AttachOwner(object owningObject) {
		lock (this) {
			if (owningObject == null) {
				if (this.owner != null && this.owner.Target != null) {
					throw new spr8047();
				}
			}
			else {
				if (this.owner == null || this.owner.Target != owningObject) {
					throw new spr8047();
				}
			}
			this.pooledCount++;
			if (1 != this.pooledCount) {
				throw new spr8047();
			}
			if (this.owner != null) {
				this.owner.Target = null;
			}
		}
	}
	/// <summary>
	/// Requires an empty target and installs the given object. With a CacheItem, the count must
	/// return to 0 (for example 0, then 1 on attach, then 0 here); without one it must return to
	/// -1.
	/// </summary>
	internal void TrackOwner(object owningObject) {
		lock (this) {
			if (this.owner == null) {
				this.owner = new System.WeakReference(owningObject);
			}
			else {
				if (this.owner.Target != null) {
					throw new spr8047();
				}
				this.owner.Target = owningObject;
			}
			this.pooledCount--;
			if (PoolSettings() != null) {
				if (0 != this.pooledCount) {
					throw new spr8047();
				}
			}
			else {
				if (-1 != this.pooledCount) {
					throw new spr8047();
				}
			}
		}
	}
	internal System.IO.Stream InnerStream() {
		return this.innerStream;
	}
	/// <summary>
	/// Marks the connection as connected without setting remoteAddress or the pending flag.
	/// </summary>
	internal void InnerStream(System.IO.Stream stream) {
		this.unconnected = false;
		this.innerStream = stream;
	}
	/// <summary>
	/// These members read innerStream directly, so they throw NullReferenceException until a
	/// connect or the setter has stored a stream.
	/// </summary>
	public override bool CanRead {
		get {
			return this.innerStream.CanRead;
		}
	}
	public override bool CanSeek {
		get {
			return this.innerStream.CanSeek;
		}
	}
	public override bool CanWrite {
		get {
			return this.innerStream.CanWrite;
		}
	}
	public override bool CanTimeout {
		get {
			return this.innerStream.CanTimeout;
		}
	}
	public override int ReadTimeout {
		get {
			return this.innerStream.ReadTimeout;
		}
		set {
			this.innerStream.ReadTimeout = value;
		}
	}
	public override int WriteTimeout {
		get {
			return this.innerStream.WriteTimeout;
		}
		set {
			this.innerStream.WriteTimeout = value;
		}
	}
	public override long Length {
		get {
			return this.innerStream.Length;
		}
	}
	public override long Position {
		get {
			return this.innerStream.Position;
		}
		set {
			this.innerStream.Position = value;
		}
	}
	public override long Seek(long offset, System.IO.SeekOrigin origin) {
		return this.innerStream.Seek(offset, origin);
	}
	public override int Read(byte[] buffer, int offset, int count) {
		int read = this.innerStream.Read(buffer, offset, count);
		return read;
	}
	public override void Write(byte[] buffer, int offset, int count) {
		this.innerStream.Write(buffer, offset, count);
	}
	/// <summary>
	/// Sockets are closed only on explicit disposal. The base Dispose runs even if closing throws.
	/// </summary>
	protected override void Dispose(bool disposing) {
		try {
			if (disposing) {
				CloseSockets();
			}
		}
		finally {
			base.Dispose(disposing);
		}
	}
	/// <summary>
	/// Reads the abort sockets into locals first. Every exception during closing is swallowed.
	/// </summary>
	internal void CloseSockets() {
		try {
			System.Net.Sockets.Socket socket = this.abortSocket;
			System.Net.Sockets.Socket socket6 = this.abortSocket6;
			if (this.innerStream != null) {
				this.innerStream.Close();
			}
			if (socket != null) {
				socket.Close();
			}
			if (socket6 != null) {
				socket6.Close();
			}
		}
		catch {
		}
	}
	/// <summary>
	/// NetworkStream.Close(timeout) and Socket.Close(timeout) wait up to timeout milliseconds for
	/// pending data. A stream of any other type is closed without a timeout.
	/// </summary>
	public void CloseSocketsWithTimeout(int timeout) {
		try {
			System.Net.Sockets.Socket socket = this.abortSocket;
			System.Net.Sockets.Socket socket6 = this.abortSocket6;
			System.Net.Sockets.NetworkStream networkStream = this.innerStream as System.Net.Sockets.NetworkStream;
			if (networkStream != null) {
				networkStream.Close(timeout);
			}
			else if (this.innerStream != null) {
				this.innerStream.Close();
			}
			if (socket != null) {
				socket.Close(timeout);
			}
			if (socket6 != null) {
				socket6.Close(timeout);
			}
		}
		catch {
		}
	}
	[System.Security.Permissions.HostProtection(System.Security.Permissions.SecurityAction.LinkDemand, ExternalThreading = true)]
	public override System.IAsyncResult BeginRead(byte[] buffer, int offset, int count, System.AsyncCallback callback, object state) {
		return this.innerStream.BeginRead(buffer, offset, count, callback, state);
	}
	public override int EndRead(System.IAsyncResult asyncResult) {
		return this.innerStream.EndRead(asyncResult);
	}
	public override System.IAsyncResult BeginWrite(byte[] buffer, int offset, int count, System.AsyncCallback callback, object state) {
		return this.innerStream.BeginWrite(buffer, offset, count, callback, state);
	}
	public override void EndWrite(System.IAsyncResult asyncResult) {
		this.innerStream.EndWrite(asyncResult);
	}
	public override void Flush() {
		this.innerStream.Flush();
	}
	public override void SetLength(long value) {
		this.innerStream.SetLength(value);
	}
}
