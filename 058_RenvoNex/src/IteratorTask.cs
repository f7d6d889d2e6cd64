/*
 * Runs a task driven by an iterator through IteratorTaskBase and carries a typed result in a
 * TypedAsyncResult. ExecuteIterator begins and then immediately ends, blocking the caller until
 * the result is available. StartCore completes the current result with whatever Result holds.
 */
using System;
using System.Collections.Generic;

[System.Diagnostics.DebuggerStepThrough]
internal sealed class IteratorTask<TResult> : IteratorTaskBase {
    private TResult result = default(TResult);

    public IteratorTask() : this(MailFlags.None) {
    }

    public IteratorTask(MailFlags flags) : base(flags) {
    }

    public TResult ExecuteIterator(IEnumerator<int> iterator) {
        return EndExecute(BeginExecute(iterator, null, null));
    }

    public TResult EndExecute(IAsyncResult asyncResult) {
        // The argument is ignored, and the result comes from CurrentResult.
        return ((TypedAsyncResult<TResult>)CurrentResult).EndInvoke();
    }

    protected override AsyncResultBase CreateAsyncResult(AsyncCallback callback, object state) {
        return new TypedAsyncResult<TResult>(callback, state, this);
    }

    /// <summary>
    /// Completes with the current Result value and reports it as synchronous.
    /// </summary>
    protected override void StartCore() {
        ((TypedAsyncResult<TResult>)CurrentResult).SetResult(result, false);
    }

    public static IteratorTask<TResult> Completed() {
        // The cast throws InvalidCastException if the current task is not an IteratorTask of this
        // TResult.
        return (IteratorTask<TResult>)IteratorTaskBase.CurrentTask;
    }

    public TResult Result {
        get {
            return result;
        }
        set {
            result = value;
        }
    }
}
