using Spire.License;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// CollectionBase list of ClearObserver items: adding keeps duplicates, and removing takes out the
/// first matching entry.
/// </summary>
internal class SubscriberCollection : CollectionBase
{
    public void AddSubscriber(ClearObserver subscriber)
    {
        List.Add(subscriber);
    }

    public void RemoveSubscriber(ClearObserver subscriber)
    {
        List.Remove(subscriber);
    }
}
