/*
 * Event data that carries a PlayContext, exposed read-only as NewValue. The constructor rejects
 * null, so NewValue is never null.
 */
using System;

internal class ValueChangedEventArgs : EventArgs
{
    private PlayContext context;
    public PlayContext NewValue
    {
        get
        {
            return this.context;
        }
    }
    public ValueChangedEventArgs(PlayContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException();
        }
        this.context = context;
    }
}
