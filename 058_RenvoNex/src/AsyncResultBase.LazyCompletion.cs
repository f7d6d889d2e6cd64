// Written from its callers: the lazily completed form of the async result that the MIME writers (MailMessageHeaders,
// MailPart, MimeBodyPart), the reply readers (ImapResponseReader, SmtpReplyReader) and NetworkRequest use: it is made for
// the object that starts the operation, completed once with a result object (an Exception for a failure) through
// InvokeCallback, waited on, and ended once (EndSend checks the owner and the ended flag, then rethrows a stored Exception).
// It runs on the same completion machinery as Complete/EndInvoke.
using System;

partial class AsyncResultBase
{
    private object asyncObject;

    private object result;

    private bool endCalled;

    public AsyncResultBase(object asyncObject, object asyncState, AsyncCallback callback)
        : this(callback, asyncState)
    {
        this.asyncObject = asyncObject;
    }

    internal object GetAsyncObject()
    {
        return this.asyncObject;
    }

    internal bool IsEndCalled()
    {
        return this.endCalled;
    }

    internal void SetEndCalled(bool value)
    {
        this.endCalled = value;
    }

    internal object GetResult()
    {
        return this.result;
    }

    internal void InvokeCallback()
    {
        this.InvokeCallback(null);
    }

    /// <summary>
    /// Stores the result (an Exception for a failure), marks the operation complete, wakes waiters and runs the callback.
    /// </summary>
    internal void InvokeCallback(object value)
    {
        this.result = value;
        this.Complete(value as Exception, false);
    }

    /// <summary>
    /// Blocks until InvokeCallback has run; the stored result is then read with GetResult.
    /// </summary>
    internal void WaitForCompletion()
    {
        IAsyncResult self = this;
        if (!self.IsCompleted)
        {
            self.AsyncWaitHandle.WaitOne();
        }
    }
}
