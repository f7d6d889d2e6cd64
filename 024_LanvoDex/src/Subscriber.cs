/*
 * Keeps an ordered list of message sinks and forwards each published message to every sink in
 * subscription order; null and duplicate subscriptions are ignored.
 */
using System;
using System.Collections;

internal class Subscriber : IMessageSource
{
    private readonly ArrayList subscribers = new ArrayList();

    public Subscriber()
    {
    }

    public void Subscribe(IMessageSink sink)
    {
        if (sink == null)
        {
            return;
        }
        if (subscribers.Contains(sink))
        {
            return;
        }
        subscribers.Add(sink);
    }

    public void Unsubscribe(IMessageSink sink)
    {
        if (sink == null)
        {
            return;
        }
        subscribers.Remove(sink);
    }

    public void Publish(object sender, string message)
    {
        foreach (IMessageSink sink in subscribers)
        {
            // An exception from one sink is caught and dropped, so delivery continues to the rest.
            try
            {
                sink.Receive(sender, message);
            }
            catch
            {
            }
        }
    }
}
