using Spire.License;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// CollectionBase list of AddObserver items: adding keeps duplicates, and removing takes out the
/// first matching entry.
/// </summary>
internal class ListenerCollection : CollectionBase
{
    public void AddListener(AddObserver listener)
    {
        List.Add(listener);
    }

    public void RemoveListener(AddObserver listener)
    {
        List.Remove(listener);
    }
}
