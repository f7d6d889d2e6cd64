/*
 * Collection of EmailMessage items carrying a private lock object, exposed through GetSyncRoot,
 * for callers that synchronize access; AddRange appends another collection's items in their order.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

internal class EntryCollection : Collection<EmailMessage>
{
    private Object syncRoot;

    public EntryCollection()
    {
        this.syncRoot = new object();
    }

    internal void AddRange(EntryCollection entries)
    {
        foreach (EmailMessage message in entries)
        {
            this.Add(message);
        }
    }

    [SpecialName]
    internal object GetSyncRoot()
    {
        return this.syncRoot;
    }
}
