/*
 * Carries the one ValueBase item an add or remove notification is about.
 */
using System;

internal class ItemEventArgs : EventArgs
{
    #region public field
    public ValueBase Item;
    #endregion
    public ItemEventArgs(ValueBase item)
    {
        this.Item = item;
    }
}
