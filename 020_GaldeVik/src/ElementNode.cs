/// <summary>
/// Holds binarizer content and a handler list: Dispatch with a handler registers it, Dispatch with
/// a document calls every handler with this node and document, and Report does the latter.
/// </summary>
internal class ElementNode : NodeBase
{
    internal void Report(Document2 document) { Dispatch(document); }

	private ImageBinarizer2 content;

	internal IListenerList listeners = new HandlerList();

	internal ElementNode(ImageBinarizer2 content)
	{
		this.content = content;
	}

	internal override ImageBinarizer2 Content
	{
		get
		{
			return content;
		}
		set
		{
			content = value;
		}
	}

	internal override void Dispatch(HandlerBase handler)
	{
		listeners.Add(handler);
	}

	internal override void Dispatch(Document2 document)
	{
		if (listeners != null)
		{
			listeners.Invoke(this, new NodeEventArgs(this, document));
		}
	}
}
