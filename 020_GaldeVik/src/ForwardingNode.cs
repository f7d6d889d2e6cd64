/// <summary>
/// Hides both Dispatch methods to use a second list, sink; calls made through a base-typed
/// reference, and Report, still use listeners.
/// </summary>
internal class ForwardingNode : ElementNode
{
	internal IListenerList sink = new HandlerList();

	internal ForwardingNode(ImageBinarizer2 content)
		: base(content)
	{
	}

	internal void Dispatch(HandlerBase handler)
	{
		sink.Add(handler);
	}

	internal void Dispatch(Document2 document)
	{
		if (sink != null)
		{
			sink.Invoke(this, new NodeEventArgs(this, document));
		}
	}
}
