/*
 * Keeps a list of subscribers without nulls or duplicates and passes a sender and text to each of
 * them in subscription order.
 */
using System.Collections;

internal class SubscriberList : NotifierBase
{
	public void Subscribe(Subscriber subscriber)
	{
		if (subscriber == null)
		{
			return;
		}
		if (subscribers.Contains(subscriber))
		{
			return;
		}
		subscribers.Add(subscriber);
	}

	public void Unsubscribe(Subscriber subscriber)
	{
		if (subscriber == null)
		{
			return;
		}
		subscribers.Remove(subscriber);
	}

	public void NotifyAll(object sender, string text)
	{
		foreach (Subscriber subscriber in subscribers)
		{
			// Exceptions from a subscriber are swallowed, so one failing callback never stops the
			// remaining subscribers from being notified.
			try
			{
				subscriber.ᜀ(sender, text);
			}
			catch
			{
			}
		}
	}

	private readonly ArrayList subscribers = new ArrayList();
}
