/// <summary>
/// Filters the event document's symbols; Register dispatches a new ImageHandler to the given node.
/// </summary>
class ImageHandler : HandlerBase, IHandler {
    public override void Handle(object sender, HandlerEventArgs args) {
        SymbolFilter.FilterSymbols(args.GetDocument());
    }

    public void Register(ElementNode node) {
        node.Dispatch(new ImageHandler());
    }
}
