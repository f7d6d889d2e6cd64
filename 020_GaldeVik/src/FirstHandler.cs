/// <summary>
/// Three handlers share one shape: Handle passes the args' document to a different static
/// ProcessDocument, and Register passes a new instance of the same class to the node's Dispatch.
/// </summary>
internal class FirstHandler : HandlerBase, IHandler {
    public override void Handle(object o, HandlerArgs a) {
        DocumentProcessor.ProcessDocument(a.GetDocument());
    }

    public void Register(ElementNode o) {
        // Register never hands over the current instance; each call dispatches a fresh handler.
        o.Dispatch(new FirstHandler());
    }
}
internal class SecondHandler : HandlerBase, IHandler {
    public override void Handle(object o, HandlerArgs a) {
        ItemProcessor.ProcessDocument(a.GetDocument());
    }

    public void Register(ElementNode o) {
        o.Dispatch(new SecondHandler());
    }
}
internal class ThirdHandler : HandlerBase, IHandler {
    /// <summary>
    /// The sender o goes unused; only the document from a matters.
    /// </summary>
    public override void Handle(object o, HandlerArgs a) {
        DocumentConverter.ProcessDocument(a.GetDocument());
    }

    public void Register(ElementNode o) {
        o.Dispatch(new ThirdHandler());
    }
}
