/*
 * Tracks one asynchronous operation and lets callers poll it, block on it or be called back once
 * it finishes. The int field `completed` holds the state: its low bits count completion attempts,
 * and its sign bit records that someone looked at the operation while it was still pending.
 * Completion goes through CompleteInternal, which stores the result, signals any wait handle and
 * then runs the callback. The callback runs inline, or on the thread pool when callbacks are
 * nested too deeply on one thread. The wait handle is created lazily by whichever thread first
 * needs it.
 */
using System;
using System.Threading;

internal class AsyncOperationResult : IAsyncResult
{
	private object m_asyncState;
	private object lock_obj;
	private AsyncCallback callback = null;
	/// <summary>
	/// DBNull.Value means no result has been stored yet, so that null can still be stored as a real
	/// result.
	/// </summary>
	private object result = DBNull.Value;
	private int completed;
	private int pendingCount;
	private bool endcalled;
	private bool handleRequested;
	private object waithandle = null;

	/// <summary>
	/// The sign bit is set when the state is polled while still pending, so CompletedSynchronously
	/// can later tell a finished-before-asked operation (value 1) from one that was observed
	/// pending (negative value).
	/// </summary>
	private const int MASK_COMPLETED = int.MinValue;
	private const int MAX_ASYNCCALLBACK_THREADS=50;

	/// <summary>
	/// Each thread keeps its own counter of nested callback invocations, so deep recursion on one
	/// thread can be detected.
	/// </summary>
	[ThreadStatic]
	private static CallbackDepth   callbackContext;

	internal AsyncOperationResult (object sync_obj, object user_state, AsyncCallback cb)
	{
		lock_obj = sync_obj;
		m_asyncState= user_state;		
		callback = cb;
	}

	/// <summary>
	/// Builds an already-finished result: completed is 1 with no sign bit, so
	/// CompletedSynchronously reports true, and the callback runs before the constructor returns.
	/// </summary>
	internal AsyncOperationResult (object sync_obj, object user_state, AsyncCallback cb, object result)
	{
		lock_obj	 = sync_obj;
		m_asyncState = user_state;
		callback	 = cb;
		this.result  = result;
		completed = 1;
		if (callback != null) {
			callback (this);
		}
	}

	private static CallbackDepth GetCallbackDepth ()
	{
		CallbackDepth depth = callbackContext;
		if (depth == null) {
			depth = new CallbackDepth ();
			callbackContext = depth;
		}
		return depth;
	}

	internal object GetOwner () { return lock_obj; }
	object IAsyncResult.AsyncState { get { return m_asyncState; } }
	protected AsyncCallback GetCallback () { return callback; }
	protected void SetCallback (AsyncCallback value) { callback = value; }
	WaitHandle IAsyncResult.AsyncWaitHandle {
		get {
			// This flag tells WaitUntilComplete not to close the event it created, because a
			// caller now holds it.
			handleRequested = true;
			if (completed == 0)
				Interlocked.CompareExchange (ref completed, MASK_COMPLETED, 0);

			ManualResetEvent wait_handle = (ManualResetEvent) waithandle;
			if (wait_handle == null)
				CreateAsyncWaitHandle (out wait_handle);

			return wait_handle;
		}
	}

	/// <summary>
	/// Publishes the event with a compare-exchange, so only one event is kept when threads race. It
	/// returns true only if this call's event was the one stored.
	/// </summary>
	bool CreateAsyncWaitHandle (out ManualResetEvent wait_handle)
	{
		wait_handle = new ManualResetEvent (false);

		try	{
			// Exchange only if the waithandle obj is null
			object old = Interlocked.CompareExchange (ref waithandle, wait_handle, null);
			if (old != null) {
				// The other thread won the race to store the event, so close ours
				wait_handle.Close ();
				wait_handle = (ManualResetEvent) waithandle;
				return false;
			}

			// A completer may have read waithandle as null before it was published here, so the
			// event is set now to avoid missing that signal.
			if (IsSignaled ())
				wait_handle.Set ();

			return true;
		} catch {
			waithandle = null;
			if(wait_handle != null)
				wait_handle.Close ();
			throw;
		}
	}
	
	bool IAsyncResult.CompletedSynchronously { 
		get {
			int c = completed;
			if (c == 0) {
				c = Interlocked.CompareExchange (ref completed, MASK_COMPLETED, 0);
			}
            // For example, completion without a prior poll gives 1, which is true; a poll first
            // gives int.MinValue, and completion then adds 1, which is still negative, so false.
            return c > 0;
		}
	}

	bool IAsyncResult.IsCompleted { 
		get {
			int c = completed;
			if (c == 0) {
				c = Interlocked.CompareExchange (ref completed, MASK_COMPLETED, 0);
			}
            // Only the low bits count, so the sign bit alone (polled but pending) reads as not
            // completed.
            return ((c & ~MASK_COMPLETED) != 0);
		}
	}

	internal bool IsSignaled () {
		return ((completed & ~MASK_COMPLETED) != 0);
	}

	/// <summary>
	/// The DBNull.Value marker is hidden from callers and returned as null.
	/// </summary>
	internal object GetResult ()
	{
		if (result != DBNull.Value)
			return result;

		return null;
	}

	internal void SetResult (object value)
	{
		result = value;
	}

	internal bool GetCompletedInline ()
	{
		return endcalled;
	}

	internal void SetCompletedInline (bool value)
	{
		endcalled = value;
	}

	internal int GetPendingCount ()
	{
		return pendingCount;
	}

	internal void SetPendingCount (int value)
	{
		pendingCount = value;
	}

	/// <summary>
	/// DBNull.Value is rejected because it is the internal "no result" marker and would keep
	/// WaitUntilComplete spinning forever.
	/// </summary>
	protected void CompleteInternal (object result, IntPtr userToken)
	{
		if(result == DBNull.Value)
			throw new ArgumentNullException("result");

		if ((completed & ~MASK_COMPLETED) != 0)
			return;

		// Concurrent completers both increment, but only the one that brings the count to exactly
		// 1 continues; later calls return without signaling again.
		if ((Interlocked.Increment (ref completed) & ~MASK_COMPLETED) != 1)
			return;

		// A result already set through SetResult takes precedence over the one passed in.
		if (this.result == DBNull.Value)
			this.result = result;

		ManualResetEvent wait_handle = (ManualResetEvent) waithandle;
		if (wait_handle != null) {
			try {
				wait_handle.Set ();
			} catch (ObjectDisposedException) {
				 // Already closed, ignore
			}
		}
		InvokeCallback (userToken);
	}

	internal void CompleteWithResult(object result) {
		CompleteInternal(result, IntPtr.Zero);
	}

	internal void Complete ()
	{
		CompleteInternal (null, IntPtr.Zero);
	}

	protected virtual void InvokeCallback (IntPtr userToken)
	{
		bool queued = false;
		CallbackDepth depth = GetCallbackDepth ();
		try {
			depth.Depth++;
			if (callback != null) {
				// The threshold is checked after the increment, so the 50th nested call on one
				// thread goes to the thread pool instead of recursing further.
				if (depth.Depth < MAX_ASYNCCALLBACK_THREADS) {
					callback (this);
				}
				else {
					// callbacks nested too deeply, so continue on the threadpool
					ThreadPool.QueueUserWorkItem (new WaitCallback (TriggerAsyncCallback));
					queued = true;
				}
			}
		} finally {
			depth.Depth--;
			// When the callback is queued, TriggerAsyncCallback calls ReleaseHandles after the
			// callback has run instead.
			if (!queued)
				ReleaseHandles ();
		}
	}

	private void TriggerAsyncCallback (object o) {
		try {
			callback (this);
		} finally {
			ReleaseHandles ();
		}
	}

	protected virtual void ReleaseHandles(){ }

	internal object WaitForCompletion () {
		return WaitUntilComplete (true);
	}

	private object WaitUntilComplete (bool usePublicCheck)
	{
		ManualResetEvent wait_handle = null;
		bool disposeEvent = false;

		// Check if already completed
		bool isCompleted = usePublicCheck ? ((IAsyncResult)this).IsCompleted : IsSignaled ();
		if(!isCompleted) {
			wait_handle = (ManualResetEvent) waithandle;
			if (wait_handle == null)
				disposeEvent = CreateAsyncWaitHandle (out wait_handle);

			if (wait_handle != null) {
				try	{
					try {
						wait_handle.WaitOne (-1, false);
					} catch (ObjectDisposedException) {
						// The other thread already disposed it
					}
				} finally {
					// An event created only for this wait, which no caller obtained through
					// AsyncWaitHandle, is closed after use.
					if (disposeEvent && !handleRequested) {
						ManualResetEvent ev = (ManualResetEvent) waithandle;
						waithandle = null;
						if (!handleRequested)	{
							ev.Close ();
						}
					}
				}
			}
		}
		// IsCompleted can become true before the completer stores the result, so this spins until
		// the result is visible.
		while(result == DBNull.Value)
			Thread.SpinWait(1);
		return result;
	}

	/// <summary>
	/// Marks the operation as finished without signaling or calling back; a later wait then returns
	/// null.
	/// </summary>
	internal void ReleaseResources () {
		if ((completed & ~MASK_COMPLETED) != 0)
			return;

		if ((Interlocked.Increment (ref completed) & ~MASK_COMPLETED) != 1)
			return;

		result = null;
		ReleaseHandles ();
	}

	private class CallbackDepth
	{
		internal int Depth=0;
	}
}
