/// <summary>
/// Encodes the event document's rows; Register dispatches a new SampleHandler instance to the given
/// node.
/// </summary>
internal class SampleHandler : HandlerBase, IHandler {
    public override void Handle(object sender, HandlerEventArgs args) {
        PatternEncoder2.EncodeRows(args.GetDocument());
    }

    public void Register(ElementNode node) {
        node.Dispatch(new SampleHandler());
    }
}
