// The state's change-handler registration under the names of its interface IDisposableStream (as 062 RenderLayer forwards its own): AddChangedHandler/RemoveChangedHandler.
internal abstract partial class GraphicsStateBase
{
	void IDisposableStream.OnAdded(MessageHandler handler)
	{
		this.AddChangedHandler(handler);
	}

	void IDisposableStream.OnRemoved(MessageHandler handler)
	{
		this.RemoveChangedHandler(handler);
	}
}
