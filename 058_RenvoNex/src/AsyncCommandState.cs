// Written from its caller (LineWrapWriter): the result of an asynchronous operation made of several inner writes;
// it completes when the sequence is closed and every inner write has ended.
using System;
using System.Threading;

internal class AsyncCommandState : IAsyncResult
{
	private readonly object context;
	private readonly AsyncCallback callback;
	private readonly object asyncState;
	private readonly ManualResetEvent done = new ManualResetEvent(false);
	private int outstanding = 1;
	private bool completed;
	private bool synchronous = true;
	private object result;

	internal AsyncCommandState(object context, AsyncCallback callback, object state)
	{
		this.context = context;
		this.callback = callback;
		this.asyncState = state;
	}

	/// <summary>
	/// The object that started the operation.
	/// </summary>
	internal object ile()
	{
		return context;
	}

	/// <summary>
	/// An inner write starts.
	/// </summary>
	internal void ilf()
	{
		Interlocked.Increment(ref outstanding);
	}

	/// <summary>
	/// An inner write ended.
	/// </summary>
	internal void ilg()
	{
		if (Interlocked.Decrement(ref outstanding) == 0)
			Complete();
	}

	/// <summary>
	/// An inner write ended with an error, which becomes the result.
	/// </summary>
	internal void ilh(object error)
	{
		result = error;
		ilg();
	}

	/// <summary>
	/// The sequence of inner writes is complete on the starting side.
	/// </summary>
	internal void ilj()
	{
		ilg();
	}

	internal object apj()
	{
		return result;
	}

	internal void apk(object value)
	{
		result = value;
	}

	/// <summary>
	/// Waits for the operation and gives its result (an Exception when it failed).
	/// </summary>
	internal static object ilh(IAsyncResult asyncResult)
	{
		AsyncCommandState state = asyncResult as AsyncCommandState;
		if (state == null)
			throw new ArgumentException("The IAsyncResult object was not returned from the corresponding asynchronous method on this class.", "asyncResult");
		state.done.WaitOne();
		return state.result;
	}

	private void Complete()
	{
		completed = true;
		done.Set();
		if (callback != null)
			callback(this);
	}

	public object AsyncState { get { return asyncState; } }
	public WaitHandle AsyncWaitHandle { get { synchronous = false; return done; } }
	public bool CompletedSynchronously { get { return synchronous && completed; } }
	public bool IsCompleted { get { return completed; } }
}
