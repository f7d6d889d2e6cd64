/*
 * Holds a set of item handlers without duplicates or nulls and forwards each progress notification
 * to all of them.
 */
using System;
using System.Collections;

internal class ListenerList : IItemListener {
    private readonly ArrayList listeners = new ArrayList();

    public void OnItemAdded(ItemHandler value) {
        if (value != null) {
            if(this.listeners.Contains(value) == false) {
                this.listeners.Add(value);
            }
        } else {
            return;
        }
    }
    public void OnItemRemoved(ItemHandler value) {
        if(value == null) {
            return;
        } else {
            this.listeners.Remove(value);
        }
    }

    public void MetafilePlayer_ProgressChanged(object sender, string description) {
        // An exception thrown by one listener is swallowed, so the remaining listeners are still
        // called. Adding or removing listeners during a callback makes the ArrayList enumerator
        // throw outside the try block.
        foreach (ItemHandler listener in this.listeners)
            try {
                listener.MetafilePlayer_ProgressChanged(sender, description);
            } catch {}
    }
}
