using System;
using System.Diagnostics;
using System.Threading;

[DebuggerStepThrough]
internal sealed class AsyncCallbackHelper
{
    private static SendOrPostCallback invokeCallback;
    private SynchronizationContext context;
    private AsyncCallback callback;
    private IAsyncResult asyncResult;
    private bool synchronous;

    /// <summary>
    /// Without a current synchronization context the callback is returned unwrapped and runs on
    /// whatever thread completes the operation.
    /// </summary>
    public static AsyncCallback CreateCallbackInContext(AsyncCallback callback, bool synchronous)
    {
        SynchronizationContext current = SynchronizationContext.Current;
        if (current == null)
        {
            return callback;
        }
        return new AsyncCallback(new AsyncCallbackHelper(current, callback, synchronous).OnCompleted);
    }

    public static AsyncCallback CreateCallback(AsyncCallback callback) =>
        CreateCallbackInContext(callback, false);

    private AsyncCallbackHelper(SynchronizationContext context, AsyncCallback callback, bool synchronous)
    {
        this.callback = callback;
        this.context = context;
        this.synchronous = synchronous;
    }

    private void OnCompleted(IAsyncResult asyncResult)
    {
        this.asyncResult = asyncResult;
        // Post queues the callback and returns at once. Send blocks the completing thread until
        // the callback has run on the context.
        if (!this.synchronous)
        {
            this.context.Post(invokeCallback, this);
        }
        else
        {
            this.context.Send(invokeCallback, this);
        }
    }

    private static void InvokeCallback(object state)
    {
        AsyncCallbackHelper helper = (AsyncCallbackHelper)state;
        helper.callback(helper.asyncResult);
    }

    /// <summary>
    /// Creates one shared delegate for all instances. The per-call state travels as the Send/Post
    /// argument instead.
    /// </summary>
    static AsyncCallbackHelper()
    {
        invokeCallback = new SendOrPostCallback(AsyncCallbackHelper.InvokeCallback);
    }
}
