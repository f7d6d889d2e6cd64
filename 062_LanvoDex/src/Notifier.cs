/*
 * Keeps a list of listeners in subscription order and calls each one on Notify.
 */
using System.Collections;

internal class Notifier : NotifierBase
{
    private readonly ArrayList listeners = new ArrayList();

    public void Subscribe(INotificationListener listener)
    {
        if (listener == null)
        {
            return;
        }
        // Null and repeated subscriptions are ignored, so a listener is called at most once per
        // notification.
        if (listeners.Contains(listener))
        {
            return;
        }
        listeners.Add(listener);
    }

    public void Unsubscribe(INotificationListener listener)
    {
        if (listener == null)
        {
            return;
        }
        listeners.Remove(listener);
    }

    public void Notify(object sender, string name)
    {
        foreach (INotificationListener listener in listeners)
        {
            try
            {
                // Exceptions from one listener are discarded so the rest still run. A listener
                // that changes the list during this loop breaks the enumeration outside the catch.
                listener.OnNotify(sender, name);
            }
            catch
            {
            }
        }
    }
}
