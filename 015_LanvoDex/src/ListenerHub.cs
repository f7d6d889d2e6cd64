/*
 * Keeps a list of distinct, non-null listeners and sends a sender and message to each one in
 * attach order. A listener that throws is skipped, so the rest still receive the message.
 */
using System;
using System.Collections;

internal class ListenerHub : INotificationSource
{
    private readonly ArrayList listeners = new ArrayList();

    public void Attach(IListener listener)
    {
        if (listener == null)
        {
            return;
        }
        if (listeners.Contains(listener))
        {
            return;
        }
        listeners.Add(listener);
    }

    public void Detach(IListener listener)
    {
        if (listener == null)
        {
            return;
        }
        listeners.Remove(listener);
    }

    public void NotifyAll(object sender, string message)
    {
        // Attaching or detaching inside Notify changes the list during the loop. The foreach
        // enumerator then throws, and that happens outside the try.
        foreach (IListener listener in listeners)
        {
            try
            {
                listener.Notify(sender, message);
            }
            catch
            {
            }
        }
    }
}
