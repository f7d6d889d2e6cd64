/// <summary>
/// Tracks one asynchronous operation's completion, result, callback and optional wait handle, and
/// lets callers block until a result exists. The first completion calls CompleteWithResult, which
/// stores the result, signals any wait handle that exists, then runs the callback through
/// ReleaseResources and finally OnReleased. completionState holds a completion counter in its low
/// 31 bits plus HighBit, which is set when a caller queries the state before completion so that the
/// later completion counts as not synchronous. The wait handle is created lazily and shared through
/// compare-and-swap, so concurrent creators agree on one event.
/// </summary>
internal class AsyncOperationResult : System.IAsyncResult
{
	/// <summary>
	/// Set in completionState when state is observed before completion; masking with 2147483647
	/// removes it to read the counter.
	/// </summary>
	private const int HighBit = int.MinValue;
	private const int MaxInlineDepth = 50;
	[System.ThreadStatic]
	private static AsyncOperationResult.DepthTracker threadDepthTracker;
	private object requestOwner;
	private object asyncState;
	private System.AsyncCallback asyncCallback;
	private object result;
	private int priority;
	private int completionState;
	private bool ranInline;
	private bool userEventRequested;
	private object waitEvent;
	private static AsyncOperationResult.DepthTracker GetDepthTracker()
	{
		if (AsyncOperationResult.threadDepthTracker == null)
		{
			AsyncOperationResult.threadDepthTracker = new AsyncOperationResult.DepthTracker();
		}
		return AsyncOperationResult.threadDepthTracker;
	}
	internal AsyncOperationResult(object A_0, object A_1, System.AsyncCallback A_2)
	{
		this.requestOwner = A_0;
		this.asyncState = A_1;
		this.asyncCallback = A_2;
		// DBNull.Value marks "no result yet"; null is a legal stored result.
		this.result = System.DBNull.Value;
	}
	internal AsyncOperationResult(object A_0, object A_1, System.AsyncCallback A_2, object A_3)
	{
		this.requestOwner = A_0;
		this.asyncState = A_1;
		this.asyncCallback = A_2;
		this.result = A_3;
		// Counter 1 without HighBit means CompletedSynchronously reports true, and the callback
		// runs before the constructor returns.
		this.completionState = 1;
		if (this.asyncCallback != null)
		{
			this.asyncCallback(this);
		}
	}
	internal object GetRequestOwner()
	{
		return this.requestOwner;
	}
	object System.IAsyncResult.AsyncState
	{
		get
		{
			return this.asyncState;
		}
	}
	protected System.AsyncCallback GetCallback()
	{
		return this.asyncCallback;
	}
	protected void SetCallback(System.AsyncCallback A_0)
	{
		this.asyncCallback = A_0;
	}
	System.Threading.WaitHandle System.IAsyncResult.AsyncWaitHandle
	{
		get
		{
			this.userEventRequested = true;
			if (this.completionState == 0)
			{
				// Only succeeds while still 0, so a completion that happens later is recorded as
				// asynchronous.
				System.Threading.Interlocked.CompareExchange(ref this.completionState, AsyncOperationResult.HighBit, 0);
			}
			System.Threading.ManualResetEvent manualResetEvent_ = (System.Threading.ManualResetEvent)this.waitEvent;
			if (manualResetEvent_ == null)
			{
				this.TryCreateWaitHandle(out manualResetEvent_);
			}
			return manualResetEvent_;
		}
	}
	private bool TryCreateWaitHandle(out System.Threading.ManualResetEvent A_0)
	{
		bool result;
		A_0 = new System.Threading.ManualResetEvent(false);
		try
		{
			// Only the caller that installs its event keeps it; a loser closes its own event and
			// returns the winner's, with false.
			if (System.Threading.Interlocked.CompareExchange(ref this.waitEvent, A_0, null) == null)
			{
				// Completion may have happened before the event was installed, and
				// CompleteWithResult would then have found no event to set.
				if (this.HasPendingRequests())
				{
					A_0.Set();
				}
				result = true;
			}
			else
			{
				A_0.Close();
				A_0 = (System.Threading.ManualResetEvent)this.waitEvent;
				result = false;
			}
		}
		catch
		{
			this.waitEvent = null;
			if (A_0 != null)
			{
				A_0.Close();
			}
			throw;
		}
		return result;
	}
	bool System.IAsyncResult.CompletedSynchronously
	{
		get
		{
			int num = this.completionState;
			if (num == 0)
			{
				num = System.Threading.Interlocked.CompareExchange(ref this.completionState, AsyncOperationResult.HighBit, 0);
			}
			// Example: completed inline gives 1, true; queried first gives HighBit, then
			// completion gives HighBit|1, which is negative, so false.
			return num > 0;
		}
	}
	bool System.IAsyncResult.IsCompleted
	{
		get
		{
			int num = this.completionState;
			if (num == 0)
			{
				num = System.Threading.Interlocked.CompareExchange(ref this.completionState, AsyncOperationResult.HighBit, 0);
			}
			return (num & 2147483647) != 0;
		}
	}
	internal bool HasPendingRequests()
	{
		return (this.completionState & 2147483647) != 0;
	}
	internal object GetResultValue()
	{
		if (this.result != System.DBNull.Value)
		{
			return this.result;
		}
		return null;
	}
	internal void SetResultValue(object A_0)
	{
		this.result = A_0;
	}
	internal bool GetRanInline()
	{
		return this.ranInline;
	}
	internal void SetRanInline(bool A_0)
	{
		this.ranInline = A_0;
	}
	internal int GetPriority()
	{
		return this.priority;
	}
	internal void SetPriority(int A_0)
	{
		this.priority = A_0;
	}
	protected void CompleteWithResult(object A_0, System.IntPtr A_1)
	{
		if (A_0 == System.DBNull.Value)
		{
			// DBNull is the internal "unset" marker, so it cannot be stored as a real result.
			throw new System.ArgumentNullException("result");
		}
		if ((this.completionState & 2147483647) != 0)
		{
			return;
		}
		// Only the caller whose increment brings the counter to 1 proceeds, so a second completion
		// is ignored.
		if ((System.Threading.Interlocked.Increment(ref this.completionState) & 2147483647) != 1)
		{
			return;
		}
		if (this.result == System.DBNull.Value)
		{
			this.result = A_0;
		}
		System.Threading.ManualResetEvent manualResetEvent_ = (System.Threading.ManualResetEvent)this.waitEvent;
		if (manualResetEvent_ != null)
		{
			try
			{
				manualResetEvent_.Set();
			}
			catch (System.ObjectDisposedException)
			{
			}
		}
		this.ReleaseResources(A_1);
	}
	internal void Complete(object A_0)
	{
		this.CompleteWithResult(A_0, System.IntPtr.Zero);
	}
	internal void CompleteWithoutResult()
	{
		this.CompleteWithResult(null, System.IntPtr.Zero);
	}
	protected virtual void ReleaseResources(System.IntPtr A_0)
	{
		bool flag = false;
		AsyncOperationResult.DepthTracker @j = AsyncOperationResult.GetDepthTracker();
		try
		{
			@j.Depth++;
			if (this.asyncCallback != null)
			{
				// Depth is 1 for an outermost completion; nested completions on one thread run
				// inline up to depth 49, and the 50th is queued to the thread pool to bound stack
				// growth.
				if (@j.Depth < AsyncOperationResult.MaxInlineDepth)
				{
					this.asyncCallback(this);
				}
				else
				{
					System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.InvokeCallbackOnWorker));
					// The worker then calls OnReleased, so it must not also run here.
					flag = true;
				}
			}
		}
		finally
		{
			@j.Depth--;
			if (!flag)
			{
				this.OnReleased();
			}
		}
	}
	private void InvokeCallbackOnWorker(object A_0)
	{
		try
		{
			this.asyncCallback(this);
		}
		finally
		{
			this.OnReleased();
		}
	}
	protected virtual void OnReleased()
	{
	}
	internal object WaitForResult()
	{
		return this.WaitForCompletion(true);
	}
	private object WaitForCompletion(bool A_0)
	{
		System.Threading.ManualResetEvent manualResetEvent_ = null;
		bool flag = false;
		// Passing true reads IsCompleted, which also sets HighBit when nothing has completed yet.
		bool completed = A_0 ? ((System.IAsyncResult)this).IsCompleted : this.HasPendingRequests();
		if (!completed)
		{
			manualResetEvent_ = (System.Threading.ManualResetEvent)this.waitEvent;
			if (manualResetEvent_ == null)
			{
				flag = this.TryCreateWaitHandle(out manualResetEvent_);
			}
		}
		if (manualResetEvent_ != null)
		{
			try
			{
				try
				{
					manualResetEvent_.WaitOne(-1, false);
				}
				catch (System.ObjectDisposedException)
				{
				}
			}
			finally
			{
				// An event created only for this wait, and never handed out through
				// AsyncWaitHandle, is detached and closed once the wait ends.
				if (flag && !this.userEventRequested)
				{
					System.Threading.ManualResetEvent createdEvent = (System.Threading.ManualResetEvent)this.waitEvent;
					this.waitEvent = null;
					if (!this.userEventRequested)
					{
						createdEvent.Close();
					}
				}
			}
		}
		// The counter is incremented before the result is stored, so a caller that sees completion
		// can arrive before the result does.
		while (this.result == System.DBNull.Value)
		{
			System.Threading.Thread.SpinWait(1);
		}
		return this.result;
	}
	internal void ReleaseAsyncResult()
	{
		if ((this.completionState & 2147483647) != 0)
		{
			return;
		}
		if ((System.Threading.Interlocked.Increment(ref this.completionState) & 2147483647) != 1)
		{
			return;
		}
		// Claims completion like CompleteWithResult, but stores null and calls OnReleased without
		// setting the event or running the callback.
		this.result = null;
		this.OnReleased();
	}
	private class DepthTracker
	{
		internal int Depth;
	}
}
