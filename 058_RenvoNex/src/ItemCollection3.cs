/*
 * Holds non-null Attachment3 items and owns them: Dispose disposes every item and empties the
 * list, after which every overridden mutation throws ObjectDisposedException.
 */
using System;
using System.Collections.ObjectModel;

internal sealed class ItemCollection3 : Collection<Attachment3>, IDisposable {
    private bool disposed;

    internal ItemCollection3() {
    }

    public void Dispose() {
        // A second Dispose returns here without touching the items again.
        if (this.disposed) {
            return;
        }

        foreach (Attachment3 item in this) {
            item.Dispose();
        }

        // Clear must run before the flag is set, because ClearItems throws once disposed is true.
        Clear();
        this.disposed = true;
    }

    protected override void RemoveItem(int index) {
        if (this.disposed) {
            throw new ObjectDisposedException(GetType().FullName);
        }

        base.RemoveItem(index);
    }

    protected override void ClearItems() {
        if (this.disposed) {
            throw new ObjectDisposedException(GetType().FullName);
        }

        base.ClearItems();
    }

    protected override void SetItem(int index, Attachment3 item) {
        if (this.disposed) {
            throw new ObjectDisposedException(GetType().FullName);
        }

        if (item == null) {
            throw new ArgumentNullException("item");
        }

        base.SetItem(index, item);
    }

    /// <summary>
    /// Add and Insert both route through here, so null rejection covers every way of adding.
    /// </summary>
    protected override void InsertItem(int index, Attachment3 item) {
        if (this.disposed) {
            throw new ObjectDisposedException(GetType().FullName);
        }

        if (item == null) {
            throw new ArgumentNullException("item");
        }

        base.InsertItem(index, item);
    }
}
