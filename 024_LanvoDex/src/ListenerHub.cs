/// <summary>
/// Keeps a list of IMessageSink listeners. Subscribing ignores null and duplicates, and
/// unsubscribing ignores null. A broadcast passes sender and message to each listener in
/// subscription order, and swallows any exception a listener throws so the rest are still called.
/// </summary>
internal class ListenerHub : IObserverRegistry {
	public void __n5feceb66ffc86f38d952786c(IMessageSink listener)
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

	public void Unsubscribe(IMessageSink listener)
	{
		if (listener == null)
		{
			return;
		}
		listeners.Remove(listener);
	}

	public void __n5feceb66ffc86f38d952786c(object sender, string message)
	{
		foreach (IMessageSink listener in listeners)
		{
			try
			{
				listener.__n5feceb66ffc86f38d952786c(sender, message);
			}
			catch
			{
			}
		}
	}

	private readonly System.Collections.ArrayList listeners = new System.Collections.ArrayList();
}
