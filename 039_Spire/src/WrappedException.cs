/*
 * Event arguments that carry an exception and return it unchanged from GetException.
 */
using System;

internal sealed class WrappedException : DescriptiveEventArgs
{
    private Exception _p;

    public WrappedException(Exception p)
    {
        this._p = p;
    }

    public Exception GetException()
    {
        return this._p;
    }
}
