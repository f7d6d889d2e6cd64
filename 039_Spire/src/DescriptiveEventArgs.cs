/*
 * Event arguments with no data whose ToString returns ObjectDescriber.Describe of the instance.
 */
using System;
using System.Diagnostics;

internal class DescriptiveEventArgs : EventArgs
{
    public DescriptiveEventArgs()
    {
    }

    [DebuggerStepThrough]
    public override string ToString()
    {
        return ObjectDescriber.Describe(this);
    }
}
