// Written from its only caller (AuthContext.TryCompletePostBlock), declared in no copy: a captured ExecutionContext kept
// together with the callback it was captured for, so a later operation with the same callback can reuse it.
using System;
using System.Threading;

internal class ContextHolder
{
	private readonly ExecutionContext context;

	private readonly AsyncCallback callback;

	internal ContextHolder(ExecutionContext context, AsyncCallback callback)
	{
		this.context = context;
		this.callback = callback;
	}

	// True when the held context was captured for the same callback (same target and method).
	internal bool hpv(AsyncCallback callback)
	{
		return callback != null && callback == this.callback;
	}

	internal ExecutionContext hpv()
	{
		return context;
	}

	internal AsyncCallback hpw()
	{
		return callback;
	}
}
