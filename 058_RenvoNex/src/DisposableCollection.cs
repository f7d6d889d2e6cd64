/*
 * Holds items that are disposed together. Dispose disposes each item once and empties the list,
 * then sets a flag so any later add, replace, remove or clear throws ObjectDisposedException. A
 * second Dispose does nothing.
 */
using System;

using System.Collections.ObjectModel;
using System.Runtime;

internal sealed class DisposableCollection : Collection<MimePart2>, IDisposable
{
    private bool _disposed;

    internal DisposableCollection()
    {
    }

    #region IDisposable Members

    public void Dispose()
    {
        if (_disposed == false)
        {
            foreach (var obj in this)
            {
                obj.Dispose();
            }
            // Clear must run before the flag is set, because ClearItems throws once _disposed is
            // true.
            Clear();
            _disposed = true;
        }
    }

    #endregion

    protected override void RemoveItem(int index)
    {
        if (_disposed)
            throw new ObjectDisposedException(GetType().FullName);
        base.RemoveItem(index);
    }

    protected override void ClearItems()
    {
        if (_disposed)
            throw new ObjectDisposedException(GetType().FullName);
        base.ClearItems();
    }

    protected override void SetItem(int index, MimePart2 item)
    {

        if (_disposed)
            throw new ObjectDisposedException(GetType().FullName);
        if (item == null)
            throw new ArgumentNullException("item");
        base.SetItem(index, item);
    }

    protected override void InsertItem(int index, MimePart2 item)
    {
        if (_disposed)
            throw new ObjectDisposedException(GetType().FullName);
        // Rejecting null here and in SetItem keeps the Dispose loop from ever meeting a null item.
        if (item == null)
            throw new ArgumentNullException("item");
        base.InsertItem(index, item);
    }
}
