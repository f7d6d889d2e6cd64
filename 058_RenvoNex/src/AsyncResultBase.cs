/*
 * Implements IAsyncResult for work that runs either as a thread-pool item or inside the callback
 * of another asynchronous call. A subclass supplies the work by overriding ExecuteWork or, one
 * level down, ExecuteTypedWork. QueueWork and QueueTypedWork post the instance to the pool, while
 * the static completion callbacks recover the instance from AsyncState when handed to a nested
 * Begin call. Both paths run the work, catch any failure and call Complete, which moves the state
 * once, signals any wait handle and calls the user callback. EndInvoke blocks until then and
 * rethrows the stored exception, and MethodAsyncResult runs a reflected method queued from its
 * constructor.
 */
using System;
using System.Reflection;
using System.Threading;

#pragma warning disable 1591

[System.Diagnostics.DebuggerStepThrough]
internal partial class AsyncResultBase : IAsyncResult
{
    /// <summary>
    /// The state starts at 0 and moves to 1 or 2 once, through the Interlocked.Exchange in
    /// Complete.
    /// </summary>
    private const int StatePending = 0; // Incomplete
    private const int StateCompletedSynchronously = 1; // Completed Synchronously
    private const int StateCompletedAsynchronously = 2; // Completed Asynchronously

    private AsyncCallback callback;
    private readonly object asyncState;
    private readonly object userState;

    private int state;
    /// <summary>
    /// Created lazily by AsyncWaitHandle only when a caller asks for it, so Complete signals it
    /// only if it exists.
    /// </summary>
    private ManualResetEvent waitHandle;
    private Exception exception;

    /// <summary>
    /// Set by the static constructor through reflection; when the runtime has no such method it
    /// stays null and PrepareException returns exceptions unchanged.
    /// </summary>
    private static MethodInfo preserveStackTrace;
    /// <summary>
    /// Static and shared by all instances, so OnCompletion finds its instance through AsyncState
    /// rather than a captured reference.
    /// </summary>
    private static AsyncCallback completionCallback = new AsyncCallback(OnCompletion);

    private static WaitCallback workItemCallback = new WaitCallback(OnWorkItem);

    public AsyncResultBase(AsyncCallback callback, object asyncState)
    {
        this.callback = callback;
        this.asyncState = asyncState;
    }

    public AsyncResultBase(AsyncCallback callback, object asyncState, object userState) : this(callback, asyncState)
    {
        this.userState = userState;
    }

    public object UserState
    {
        get
        {
            return userState;
        }
    }

    /// <summary>
    /// Invoking the preserve method lets a rethrow in EndInvoke keep the trace from where the work
    /// failed; MethodAccessException is swallowed so completion still proceeds.
    /// </summary>
    private static Exception PrepareException(Exception error)
    {
        if (error == null)
            return null;

        if (preserveStackTrace != null)
        {
            try
            {
                preserveStackTrace.Invoke(error, null);
            }
            catch (MethodAccessException)
            {
                // Underlying .NET Framework doesn't allow this (e.g. .NET Compact Framework)
            }
        }

        return error;
    }

    public void Complete(Exception error, bool completedSynchronously)
    {
        int previous;

        // If an exception has occurred, keep its stack trace for the caller.
        exception = PrepareException(error);

        // Only the first caller sees StatePending as the previous value; a second call to Complete
        // throws.
        previous = Interlocked.Exchange(ref state, completedSynchronously
            ? StateCompletedSynchronously
            : StateCompletedAsynchronously);

        if (previous != StatePending)
            throw new InvalidOperationException(
                "Invalid Operation");

        // The event is set after the state change, so a woken waiter sees IsCompleted as true.
        if (waitHandle != null)
            waitHandle.Set();

        // The callback runs on the completing thread, which for RunWork is the pool thread or the
        // thread running the nested callback.
        if (callback != null)
            callback.Invoke(this);
    }

    /// <summary>
    /// Waits only when not yet complete, creating the event on demand, then closes and drops it; a
    /// finished operation skips straight to rethrowing a stored error.
    /// </summary>
    public void EndInvoke()
    {
        IAsyncResult result = this;

        if (!result.IsCompleted)
        {
            result.AsyncWaitHandle.WaitOne();
            result.AsyncWaitHandle.Close();
            waitHandle = null;
        }

        if (exception != null)
            throw exception;
    }

    object IAsyncResult.AsyncState
    {
        get
        {
            return asyncState;
        }
    }

    bool IAsyncResult.CompletedSynchronously
    {
        get
        {
            return Thread.VolatileRead(ref state) == StateCompletedSynchronously;
        }
    }

    WaitHandle IAsyncResult.AsyncWaitHandle
    {
        get
        {
            bool done;
            ManualResetEvent created;

            if (waitHandle != null)
                return waitHandle;

            // An event created after completion starts signaled, so a waiter never blocks on
            // finished work.
            done = ((IAsyncResult)this).IsCompleted;
            created = new ManualResetEvent(done);

            // Publishes the new event only if none exists; the loser closes its own and returns
            // the winner's.
            if (Interlocked.CompareExchange(ref 
                waitHandle, created, null) != null)
            {
                // Another thread published an event first; use that one.
                created.Close();
                return waitHandle;
            }

            // If the operation completed while the event was being created,
            // signal it so that waiting callers don't block forever.
            if (!done && ((IAsyncResult)this).IsCompleted)
                waitHandle.Set();

            return waitHandle;
        }
    }

    bool IAsyncResult.IsCompleted
    {
        get
        {
            return Thread.VolatileRead(ref 
                state) != StatePending;
        }
    }

    /// <summary>
    /// Subclasses pass this as the AsyncCallback of an inner Begin call with the instance as its
    /// state, so the inner completion resumes this operation.
    /// </summary>
    protected static AsyncCallback GetCompletionCallback()
    {
        return completionCallback;
    }

    protected IAsyncResult QueueWork()
    {
        // Start async operation by spinning off a work item.
        ThreadPool.QueueUserWorkItem(workItemCallback, this);

        // Returning this lets a Begin method hand the result straight to its caller.
        return this;
    }

    private static void OnCompletion(IAsyncResult asyncResult)
    {
        AsyncResultBase result;

        result = (AsyncResultBase)asyncResult.AsyncState;
        result.RunWork(asyncResult);
    }

    private static void OnWorkItem(object workState)
    {
        AsyncResultBase result;

        result = (AsyncResultBase)workState;
        result.RunWork(null);
    }

    private void RunWork(IAsyncResult asyncResult)
    {
        Exception error = null;

        try
        {
            try
            {
                // Reflection wraps exceptions in TargetInvocationException, so the inner one is
                // stored so that EndInvoke rethrows the method's own exception.
                ExecuteWork(asyncResult);
            }
            catch (TargetInvocationException e)
            {
                error = e.InnerException;
            }
            catch (Exception e)
            {
                error = e;
            }
        }
        finally
        {
            // The finally makes every run end in Complete, marked asynchronous, whether
            // ExecuteWork returns or throws.
            Complete(error, false);
        }
    }

    // Overridden by sub-classes to perform the actual work.
    protected virtual void ExecuteWork(IAsyncResult asyncResult)
    {
    }

    static AsyncResultBase()
    {
        preserveStackTrace = typeof(Exception).GetMethod("InternalPreserveStackTrace",
            BindingFlags.Instance | BindingFlags.NonPublic);
    }
}

[System.Diagnostics.DebuggerStepThrough]
internal class AsyncResult2<TResult> : AsyncResultBase
{
    private TResult result;
    /// <summary>
    /// Static per closed generic type, so each TResult gets its own pair of delegates from the
    /// static constructor.
    /// </summary>
    private static AsyncCallback typedCallback;
    private static WaitCallback typedWorkItemCallback;

    public AsyncResult2(AsyncCallback callback, object asyncState) : base(callback, asyncState)
    {
    }

    public AsyncResult2(AsyncCallback callback, object asyncState, object userState) : base(
        callback, asyncState, userState)
    {
    }

    public void SetResult(TResult value, bool completedSynchronously)
    {
        result = value;
        Complete(null, completedSynchronously);
    }

    /// <summary>
    /// Hides the base EndInvoke; the base rethrows any stored error first, so the result is
    /// returned only on success.
    /// </summary>
    public new TResult EndInvoke()
    {
        base.EndInvoke();
        return result;
    }

    protected static AsyncCallback GetTypedCallback()
    {
        return typedCallback;
    }

    private static void OnTypedCompletion(IAsyncResult asyncResult)
    {
        AsyncResult2<TResult> typed;

        typed = (AsyncResult2<TResult>)asyncResult.AsyncState;
        typed.RunTypedWork(asyncResult);
    }

    protected IAsyncResult QueueTypedWork()
    {
        // Start async operation by spinning off a work item.
        ThreadPool.QueueUserWorkItem(AsyncResult2<TResult>.typedWorkItemCallback, this);

        return this;
    }

    private static void OnTypedWorkItem(object workState)
    {
        AsyncResult2<TResult> typed;

        typed = (AsyncResult2<TResult>)workState;
        typed.RunTypedWork(null);
    }

    private void RunTypedWork(IAsyncResult asyncResult)
    {
        TResult value;

        try
        {
            value = ExecuteTypedWork(asyncResult);
        }
        catch (TargetInvocationException e)
        {
            Complete(e.InnerException, false);
            return;
        }
        catch (Exception e)
        {
            Complete(e, false);
            return;
        }

        // Calling SetResult outside the try keeps an exception from the user callback out of the
        // catch blocks, which would call Complete a second time and throw.
        SetResult(value, false);
    }

    // Overridden by sub-classes to perform the actual work and return its result.
    protected virtual TResult ExecuteTypedWork(IAsyncResult asyncResult)
    {
        return default(TResult);
    }

    static AsyncResult2()
    {
        typedCallback = new AsyncCallback(OnTypedCompletion);
        typedWorkItemCallback = new WaitCallback(OnTypedWorkItem);
    }
}

[System.Diagnostics.DebuggerStepThrough]
internal class MethodAsyncResult<TResult> : AsyncResult2<TResult>
{
    private readonly MethodInfo method;
    private readonly object target;
    private readonly object[] arguments;

    /// <summary>
    /// The constructor queues the work itself, so all fields are assigned before QueueTypedWork and
    /// the work may start before the constructor returns.
    /// </summary>
    public MethodAsyncResult(AsyncCallback callback, object asyncState, object target, 
        MethodInfo method, params object[] arguments) : base(callback, asyncState)
    {
        this.target = target;
        this.method = method;
        this.arguments = arguments;
        QueueTypedWork();
    }

    protected override TResult ExecuteTypedWork(IAsyncResult asyncResult)
    {
        // A failed cast to TResult throws inside RunTypedWork and is reported through Complete
        // like any other error.
        return (TResult)method.Invoke(target, arguments);
    }
}
