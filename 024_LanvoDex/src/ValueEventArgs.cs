/*
 * Event arguments that carry a single ChangeInfo value to handlers.
 */
using System;

internal class ValueEventArgs : EventArgs
{
    public ChangeInfo Value;
    public ValueEventArgs(ChangeInfo value)
    {
        Value = value;
    }
}
