/*
 * Passes each handled message to MessageDispatcher and registers a new instance of itself with a
 * registry.
 */
using System.Runtime.CompilerServices;

internal class ForwardingHandler : IMessageHandler, IHandlerModule
{
	public void Handle(object sender, MessageEventArgs args)
	{
		MessageDispatcher.Dispatch(args.Message());
	}

	public void Register(HandlerRegistry registry)
	{
		registry.Add(new ForwardingHandler());
	}
}
