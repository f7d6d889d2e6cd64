/*
 * Wraps an AsyncCallback so that completion runs on the SynchronizationContext that was current
 * when the wrapper was made. Completion either blocks through Send or is queued through Post,
 * depending on the synchronous flag. If no context is current, the original callback is returned
 * unchanged.
 */
using System;
using System.Diagnostics;
using System.Threading;

[DebuggerStepThrough]
internal sealed class SynchronizedCallback
{
    /// <summary>
    /// One shared static delegate serves all instances. Each wrapper passes itself as the state, so
    /// Invoke can get back the callback and the result.
    /// </summary>
    private static SendOrPostCallback invokeCallback = new SendOrPostCallback(Invoke);
    private SynchronizationContext context;
    private AsyncCallback callback;
    private IAsyncResult result;
    private bool synchronous;

    public static AsyncCallback MarshalCallback(AsyncCallback callback, bool synchronous)
    {
        SynchronizationContext current = SynchronizationContext.Current;
        if (current == null)
        {
            return callback;
        }
        return new AsyncCallback(new SynchronizedCallback(current, callback, synchronous).OnCompleted);
    }

    public static AsyncCallback MarshalCallback(AsyncCallback callback)
    {
        return MarshalCallback(callback, false);
    }

    private SynchronizedCallback(SynchronizationContext context, AsyncCallback callback, bool synchronous)
    {
        this.callback = callback;
        this.context = context;
        this.synchronous = synchronous;
    }

    private void OnCompleted(IAsyncResult asyncResult)
    {
        // The result is stored before dispatch because Invoke reads it from the instance on the
        // context's thread.
        result = asyncResult;
        if (synchronous)
        {
            context.Send(invokeCallback, this);
            return;
        }
        context.Post(invokeCallback, this);
    }

    private static void Invoke(object state)
    {
        SynchronizedCallback wrapper = (SynchronizedCallback)state;
        wrapper.callback(wrapper.result);
    }
}
