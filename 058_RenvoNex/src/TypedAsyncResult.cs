/*
 * Adds a typed result to AsyncResultBase through a second pair of static callbacks that route to
 * RunTyped and ExecuteCoreTyped instead of ExecuteCore. SetResult stores the value and then
 * completes the operation. EndInvoke waits, rethrows any stored error and returns the value. The
 * static callbacks are created once for each closed generic type.
 */
using System;
using System.Threading;

[System.Diagnostics.DebuggerStepThrough]
internal class TypedAsyncResult<TResult> : AsyncResultBase {
    /// <summary>
    /// Assigned before Complete, so any reader that waited for completion sees the value.
    /// </summary>
    private TResult result;
    private static AsyncCallback typedCompletionCallback;
    private static WaitCallback typedWorkItemCallback;

    public TypedAsyncResult(AsyncCallback callback, object state) : base(callback, state) {
    }

    public TypedAsyncResult(AsyncCallback callback, object state, object extra) : base(callback, state, extra) {
    }

    /// <summary>
    /// Complete's one-shot check applies, so calling this on a completed operation throws.
    /// </summary>
    public void SetResult(TResult value, bool completedSynchronously) {
        result = value;
        base.Complete(null, completedSynchronously);
    }

    public TResult EndInvoke() {
        base.EndInvoke();
        return result;
    }

    /// <summary>
    /// Meant to be passed as the AsyncCallback of an inner call whose state is this instance, since
    /// OnTypedCompletion casts AsyncState back to it.
    /// </summary>
    protected static AsyncCallback GetTypedCompletionCallback() {
        return TypedAsyncResult<TResult>.typedCompletionCallback;
    }

    private static void OnTypedCompletion(IAsyncResult asyncResult) {
        TypedAsyncResult<TResult> typed = (TypedAsyncResult<TResult>)asyncResult.AsyncState;
        typed.RunTyped(asyncResult);
    }

    protected IAsyncResult QueueTypedCompletion() {
        ThreadPool.QueueUserWorkItem(TypedAsyncResult<TResult>.typedWorkItemCallback, this);
        return this;
    }

    private static void OnTypedWorkItem(object state) {
        TypedAsyncResult<TResult> typed = (TypedAsyncResult<TResult>)state;
        typed.RunTyped(null);
    }

    /// <summary>
    /// The typed result replaces the untyped path. ExecuteCore is never called here. Only a
    /// failure of the work completes with an error; SetResult runs outside the catch, so a
    /// throwing completion callback does not complete the operation a second time.
    /// </summary>
    private void RunTyped(IAsyncResult asyncResult) {
        TResult value;
        try {
            value = ExecuteCoreTyped(asyncResult);
        } catch (System.Reflection.TargetInvocationException invocationError) {
            Complete(invocationError.InnerException, false);
            return;
        } catch (Exception otherError) {
            Complete(otherError, false);
            return;
        }
        SetResult(value, false);
    }

    /// <summary>
    /// Without an override the operation completes with default(TResult), for example 0 or null.
    /// </summary>
    protected virtual TResult ExecuteCoreTyped(IAsyncResult asyncResult) {
        return default(TResult);
    }

    static TypedAsyncResult() {
        TypedAsyncResult<TResult>.typedCompletionCallback = TypedAsyncResult<TResult>.OnTypedCompletion;
        TypedAsyncResult<TResult>.typedWorkItemCallback = TypedAsyncResult<TResult>.OnTypedWorkItem;
    }
}
