/*
 * Handles a reply by passing its document to DocumentProcessor.Process, and registers a new
 * instance on a node through Dispatch.
 */
using GaldeVik;

internal class ProcessingVisitor : HandlerBase, IHandler
{
    public override void Handle(object sender, ReplyMessage reply)
    {
        DocumentProcessor.Process(reply.GetDocument());
    }

    public void Register(ElementNode node)
    {
        node.Dispatch(new ProcessingVisitor());
    }
}
