using System;
using System.Collections.ObjectModel;

/// <summary>
/// Represents a keyed list of Outlook properties.
/// </summary>
internal sealed class ExemptionKeyedCollection : KeyedCollection<long, OutlookProperty>
{
    #region Methods
    /// <summary>
    /// When implemented in a derived class, extracts the key from the specified element.
    /// </summary>
    /// <param name="item">The element from which to extract the key.</param>
    protected override long GetKeyForItem(OutlookProperty item)
    {
        if (item == null)
        {
            throw new ArgumentNullException("item");
        }

        return item.Key;
    }

    /// <summary>
    /// Gets the element with the specified key.
    /// </summary>
    /// <param name="key">The key of the element to get.</param>
    /// <returns>The element with the specified key</returns>
    public OutlookProperty TryGetByKey(long key)
    {
        try
        {
            return (this[key]);
        }
        catch (Exception)
        {
        }
        return (null);

    }
    #endregion
}
