/*
 * Cancellable event arguments whose constructors set the initial Cancel flag and whose ToString
 * returns ObjectDescriber.Describe of the instance.
 */
using System.ComponentModel;
using System.Diagnostics;

internal class CancellableEventArgs : CancelEventArgs
{
    public CancellableEventArgs()
    {
    }

    public CancellableEventArgs(bool cancel)
        : base(cancel)
    {
    }

    [DebuggerStepThrough]
    public override string ToString()
    {
        return ObjectDescriber.Describe(this);
    }
}
