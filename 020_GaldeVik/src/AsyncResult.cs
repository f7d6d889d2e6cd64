/*
 * Holds the outcome of an asynchronous operation for the IAsyncResult pattern. CompleteInternal
 * stores the exception and result once under syncRoot, signals the manual-reset event, and then
 * invokes the callback outside the lock. Dispose closes the event and drops the callback, after
 * which wait-handle access throws and later completions record nothing.
 */
using System;
using System.Threading;
using GaldeVik.WebUI;

internal class AsyncResult : IAsyncResult, IDisposable {
	private AsyncCallback callback;
	private bool isCompleted;
	private bool completedSynchronously;
	private bool disposed;
	private Exception exception;
	private object syncRoot;
	private object result;
	private object asyncState;
	private object owner;
	private ManualResetEvent waitHandle;

	internal AsyncResult(AsyncCallback callback, object state): this(null, callback, state)
	{
	}

	internal AsyncResult(object owner, AsyncCallback callback, object state)
	{
		this.waitHandle = new ManualResetEvent(false);
		this.syncRoot = new object();
		this.owner = owner;
		this.callback = callback;
		this.asyncState = state;
	}

	private void ThrowIfDisposed()
	{
		int num = 18;

		lock (this.syncRoot)
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException(BarCodeHtmlHelper.DecodeString("Ⴒ囔敖员牚䩜夞䅠䉢䕤牦偨汪嵬֮ר榺וٷשٻؽ", num));
			}
		}
	}

	/// <summary>
	/// Completes as asynchronous, so CompletedSynchronously reports false.
	/// </summary>
	internal void Complete(Exception exception, object result)
	{
		this.CompleteInternal(exception, result, false);
	}


	internal void CompleteInternal(Exception exception, object result, bool completedSynchronously)
	{
		AsyncCallback callback = null;
		lock (this.syncRoot)
		{
			if (this.isCompleted)
			{
				// Only the first completion counts; later calls keep the first exception and
				// result.
				return;
			}
			bool flag2 = this.disposed;
			if (!flag2)
			{
				this.exception = exception;
				this.result = result;
				this.isCompleted = true;
				this.completedSynchronously = completedSynchronously;
				this.waitHandle.Set();
				callback = this.callback;
			}
		}
		// The callback runs after the lock is released, so threads waiting on syncRoot are not
		// held while it executes.
		bool flag3 = callback != null;
		if (flag3)
		{
			callback(this);
		}
	}



	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	private void Dispose(bool disposing)
	{
		lock (this.syncRoot)
		{
			bool flag = !this.disposed;
			if (flag)
			{
				bool flag2 = disposing;
				if (flag2)
				{
					// The event is closed only on explicit disposal; the finalizer path just
					// clears references.
					this.waitHandle.Close();
				}
				this.callback = null;
				this.waitHandle = null;
				this.disposed = true;
			}
		}
	}

	~AsyncResult()
	{
		this.Dispose(false);
	}


	object IAsyncResult.AsyncState
	{
		get
		{
			return this.asyncState;
		}
	}


	internal WaitHandle GetWaitHandle()
	{
		this.ThrowIfDisposed();
		return this.waitHandle;
	}

	bool IAsyncResult.CompletedSynchronously
	{
		get
		{
			return this.completedSynchronously;
		}
	}


	internal Exception GetException()
	{
		return this.exception;
	}


	bool IAsyncResult.IsCompleted
	{
		get
		{
			return this.isCompleted;
		}
	}

	internal object GetResult()
	{
		return this.result;
	}

	WaitHandle IAsyncResult.AsyncWaitHandle
	{
		get
		{
			this.ThrowIfDisposed();
			return this.waitHandle;
		}
	}

	internal object GetOwner()
	{
		return this.owner;
	}
}
