/// <summary>
/// Handle runs ItemValidator.CountValidItems on args.ᜀ() and discards the count; Register
/// dispatches a new instance.
/// </summary>
internal class ValidationHandler : HandlerBase, IHandler {
    public override void Handle(object sender, spr៎ args) {
        ItemValidator.CountValidItems(args.ᜀ());
    }

    public void Register(ElementNode node) {
        node.Dispatch(new ValidationHandler());
    }
}
