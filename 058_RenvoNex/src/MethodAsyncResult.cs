/*
 * Invokes a reflected method on the thread pool and completes with its return value, cast to
 * TResult. The constructor queues the work itself, so every field has to be assigned before
 * QueueTypedCompletion.
 */
using System;
using System.Reflection;

[System.Diagnostics.DebuggerStepThrough]
internal class MethodAsyncResult<TResult> : TypedAsyncResult<TResult> {
    private readonly MethodInfo method;
    private readonly object target;
    private readonly object[] arguments;

    public MethodAsyncResult(AsyncCallback callback, object state, object target, MethodInfo method, params object[] arguments) : base(callback, state) {
        this.target = target;
        this.method = method;
        this.arguments = arguments;
        QueueTypedCompletion();
    }

    protected override TResult ExecuteCoreTyped(IAsyncResult asyncResult) {
        // A TargetInvocationException thrown here is unwrapped by RunTyped to the method's own
        // exception.
        return (TResult)method.Invoke(target, arguments);
    }
}
