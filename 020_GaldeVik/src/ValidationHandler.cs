internal class ValidationHandler : HandlerBase, IHandler {
    public void Process(object sender, spr៎ args) {
        ItemValidator.CountValidItems(args.ᜀ());
    }

    public void Dispatch(ElementNode node) {
        node.Dispatch(new ValidationHandler());
    }
}
