// The completion hooks of the lazily completed async result that its context-capturing subclass AuthContext (ConnectState)
// overrides and calls, written from that caller (its twin form is the framework's LazyAsyncResult: Complete(IntPtr) and
// Cleanup() virtuals, the settable AsyncCallback, InternalPeekCompleted, CompletedSynchronously): CompleteOperation(IntPtr)
// is the completion step (AuthContext runs it inside the captured ExecutionContext and calls the base step adf(IntPtr)
// directly), ReleaseResources() the release after completion, adh()/adf(AsyncCallback) the callback, adi() the completed peek,
// __n3fd..() the synchronous-completion flag. Nothing constructs an AuthContext yet; InvokeCallback completes through
// Complete(Exception, bool) as before.
using System;

partial class AsyncResultBase
{
    // Completes the operation with the result stored by InvokeCallback (an Exception for a failure).
    protected virtual void CompleteOperation(IntPtr userToken)
    {
        adf(userToken);
    }

    protected void adf(IntPtr userToken)
    {
        Complete(GetResult() as Exception, false);
        ReleaseResources();
    }

    protected virtual void ReleaseResources()
    {
    }

    protected AsyncCallback adh()
    {
        return callback;
    }

    protected void adf(AsyncCallback value)
    {
        callback = value;
    }

    protected bool adi()
    {
        return ((IAsyncResult)this).IsCompleted;
    }

    protected bool __n3fdba35f04dc8c462986c992()
    {
        return ((IAsyncResult)this).CompletedSynchronously;
    }
}
