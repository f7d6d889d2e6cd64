/// <summary>
/// Rewrites the event document's tags; Register dispatches a new NoopHandler to the given node.
/// </summary>
class NoopHandler : HandlerBase, IHandler {
    public override void Handle(object sender, HandlerEventArgs args) {
        ContentRewriter.RewriteTags(args.GetDocument());
    }

    public void Register(ElementNode node) {
        node.Dispatch(new NoopHandler());
    }
}
