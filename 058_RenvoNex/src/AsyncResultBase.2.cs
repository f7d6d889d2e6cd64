/*
 * Implements IAsyncResult as a one-shot operation that holds a completion state, an optional wait
 * event created on demand and an exception to rethrow at the end. Work starts in one of two ways:
 * QueueCompletion queues the instance to the thread pool, or the instance passes
 * GetCompletionCallback to another asynchronous call with itself as that call's state. Both paths
 * reach Run, which calls ExecuteCore and then Complete. Complete records the outcome once, signals
 * the event if one exists and invokes the caller's callback. EndInvoke blocks until completion and
 * rethrows any stored error.
 */
using System;
using System.Reflection;
using System.Threading;

[System.Diagnostics.DebuggerStepThrough]
internal class AsyncResultBase : IAsyncResult {
    private const int StatePending = 0;
    private const int StateCompletedSynchronously = 1;
    private const int StateCompletedAsynchronously = 2;
    private readonly AsyncCallback callback;
    private readonly object asyncState;
    private readonly object extraState;
    /// <summary>
    /// Holds one of the three state constants and is written only by the Interlocked.Exchange in
    /// Complete, so a pending operation can complete exactly once.
    /// </summary>
    private int completedState;
    private ManualResetEvent waitHandle;
    private Exception exception;
    private static MethodInfo preserveStackTraceMethod;
    private static AsyncCallback completionCallback;
    private static WaitCallback workItemCallback;

    public AsyncResultBase(AsyncCallback callback, object state) {
        this.callback = callback;
        asyncState = state;
    }

    public AsyncResultBase(AsyncCallback callback, object state, object extra) : this(callback, state) {
        extraState = extra;
    }

    public object ExtraState {
        get {
            return extraState;
        }
    }

    /// <summary>
    /// Invokes the non-public InternalPreserveStackTrace hook on the exception when the runtime has
    /// one, so the original trace survives the later rethrow in EndInvoke. If the hook is missing
    /// or access is refused, the error is returned unchanged.
    /// </summary>
    private static Exception PreserveStackTrace(Exception error) {
        if (error == null) {
            return null;
        }
        if (preserveStackTraceMethod != null) {
            try {
                preserveStackTraceMethod.Invoke(error, null);
            } catch (MethodAccessException) {
            }
        }
        return error;
    }

    public void Complete(Exception error, bool completedSynchronously) {
        exception = PreserveStackTrace(error);
        // A nonzero previous value means the operation already completed, so a second call throws.
        int previous = Interlocked.Exchange(ref completedState, completedSynchronously ? 1 : 2);
        if (previous != 0) {
            throw new InvalidOperationException("Invalid Operation");
        }
        // The event is set before the callback runs, so a callback that calls EndInvoke does not
        // block.
        if (waitHandle != null) {
            waitHandle.Set();
        }
        if (callback != null) {
            callback(this);
        }
    }

    public void EndInvoke() {
        // An unfinished operation is waited on through the event, which is then closed and
        // dropped.
        if (!((IAsyncResult)this).IsCompleted) {
            ((IAsyncResult)this).AsyncWaitHandle.WaitOne();
            ((IAsyncResult)this).AsyncWaitHandle.Close();
            waitHandle = null;
        }
        if (exception != null) {
            throw exception;
        }
    }

    object IAsyncResult.AsyncState {
        get {
            return asyncState;
        }
    }

    bool IAsyncResult.CompletedSynchronously {
        get {
            return Thread.VolatileRead(ref completedState) == 1;
        }
    }

    WaitHandle IAsyncResult.AsyncWaitHandle {
        get {
            // The event starts signalled if the operation has already finished. A thread that
            // loses the CompareExchange race closes its own copy. If completion happened between
            // reading the state and installing the event, Complete may have seen no event, so it
            // is set here.
            if (waitHandle == null) {
                bool done = ((IAsyncResult)this).IsCompleted;
                ManualResetEvent created = new ManualResetEvent(done);
                if (Interlocked.CompareExchange(ref waitHandle, created, null) != null) {
                    created.Close();
                } else if (!done && ((IAsyncResult)this).IsCompleted) {
                    waitHandle.Set();
                }
            }
            return waitHandle;
        }
    }

    bool IAsyncResult.IsCompleted {
        get {
            return Thread.VolatileRead(ref completedState) != 0;
        }
    }

    protected static AsyncCallback GetCompletionCallback() {
        return completionCallback;
    }

    protected IAsyncResult QueueCompletion() {
        ThreadPool.QueueUserWorkItem(workItemCallback, this);
        return this;
    }

    private static void OnCompletion(IAsyncResult asyncResult) {
        // Only works when the inner call was given this instance as its state.
        AsyncResultBase result = (AsyncResultBase)asyncResult.AsyncState;
        result.Run(asyncResult);
    }

    private static void OnWorkItem(object state) {
        AsyncResultBase result = (AsyncResultBase)state;
        result.Run(null);
    }

    /// <summary>
    /// Unwraps TargetInvocationException so reflective work reports the real error. The finally
    /// block always completes the operation as asynchronous, whether or not the work threw.
    /// </summary>
    private void Run(IAsyncResult asyncResult) {
        Exception error = null;
        try {
            ExecuteCore(asyncResult);
        } catch (TargetInvocationException invocationError) {
            error = invocationError.InnerException;
        } catch (Exception otherError) {
            error = otherError;
        } finally {
            Complete(error, false);
        }
    }

    protected virtual void ExecuteCore(IAsyncResult asyncResult) {
    }

    static AsyncResultBase() {
        // The lookup yields null where the runtime has no such method, and PreserveStackTrace then
        // does nothing.
        preserveStackTraceMethod = typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.NonPublic | BindingFlags.Instance);
        completionCallback = OnCompletion;
        workItemCallback = OnWorkItem;
    }
}
