/*
 * Keeps handlers in the order they were added and calls each with the same sender and arguments; a
 * handler added twice runs twice.
 */
using System.Collections;

internal class HandlerList : IListenerList
{
	private ArrayList items = new ArrayList();

	public void Add(HandlerBase handler)
	{
		items.Add(handler);
	}

	public void Invoke(object sender, NodeEventArgs args)
	{
		foreach (HandlerBase item in items)
		{
			item.Invoke(sender, args);
		}
	}
}
