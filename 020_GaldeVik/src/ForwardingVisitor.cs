/*
 * Handles a reply by passing its document to VinImporter.ImportValid, and registers a new instance
 * on a node through Dispatch.
 */
using GaldeVik;

internal class ForwardingVisitor : HandlerBase, IHandler
{
    public override void Handle(object sender, ReplyMessage reply)
    {
        VinImporter.ImportValid(reply.GetDocument());
    }

    public void Register(ElementNode node)
    {
        node.Dispatch(new ForwardingVisitor());
    }
}
