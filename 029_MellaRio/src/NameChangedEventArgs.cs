/*
 * Carries a name's previous and new values to event handlers; both can be set only inside the
 * assembly.
 */
using System;

internal class NameChangedEventArgs : EventArgs
{
    /* Fields */
    private string _OldName;
    private string _NewName;

    /* Properties */
    public string OldName
    {
        get { return this._OldName; }
        internal set { this._OldName = value; }
    }
    public string NewName
    {
        get { return this._NewName; }
        internal set { this._NewName = value; }
    }
}
