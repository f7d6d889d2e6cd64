/// <summary>
/// Abstract node with settable binarizer content and two Dispatch overloads, one that registers a
/// handler and one that notifies handlers.
/// </summary>
internal abstract class NodeBase
{
	internal IListenerList handlers = new HandlerList();

	internal abstract ImageBinarizer2 Content { get; set; }

	internal abstract void Dispatch(HandlerBase handler);

	internal abstract void Dispatch(Document2 document);
}
